/*
 * Holds the remote work locations and the country settings of the location the user picked, as
 * observable properties for binding. Reading RemoteLocations while it is null starts
 * LoadRemotesLocations in the background and returns null at once; bindings then update from the
 * change notifications the load raises. UpdateSelectedLocation loads CountryInfo for the chosen
 * location's country.
 */
using System.Linq;
using System.Threading.Tasks;
using GarreRex.API.DataModels.Places;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.Services.Interfaces;


namespace GarreRex.API.Services
{
    using CommunityToolkit.Mvvm.ComponentModel;

    public class RemoteLocationRepository : ObservableObject
    {
        private readonly IAuthenticationService _authService;
        private readonly IAdhocService _adhocService;
        private readonly ICountryConfigurationService _countryConfigurationService;

        private RemoteTypeCollectionDto _remoteLocations;
        private StraitLocation _selectedLoacation;
        private CountryInfoDto _countryInfo;
        public CountryInfoDto CountryInfo
        {
            get => _countryInfo;
            set => SetProperty(ref _countryInfo, value);
        }

        public RemoteTypeCollectionDto RemoteLocations
        {
            get
            {
                if (_remoteLocations == null)
                    Task.Run(async () => { await LoadRemotesLocations(); });
                return _remoteLocations;
            }
            set
            {
                SetProperty(ref _remoteLocations, value);
            }
        }

        public RemoteLocationRepository(IAuthenticationService authService, IAdhocService adhocService, ICountryConfigurationService countryConfigurationService)
        {
            _authService = authService;
            _adhocService = adhocService;
            _countryConfigurationService = countryConfigurationService;
        }

        public async Task LoadRemotesLocations()
        {
            // When the user is not logged in nothing loads and the field keeps its value, so a
            // later read that finds null tries again.
            if (!_authService.IsLoggedIn)
                return;
            // Putting an empty collection in the field before awaiting gives concurrent getter
            // reads a non-null value, so they do not start a second load.
            _remoteLocations = new RemoteTypeCollectionDto();
            RemoteLocations = await _adhocService.LoadRemoteWorkLocations();

            if (RemoteLocations != null)
                RemoteLocations.Result = RemoteLocations.Result.OrderBy(x => x.DisplayExpr).ToList();

            // SetProperty notified before Result was replaced by the sorted list, so this second
            // notification makes bindings read the sorted order.
            OnPropertyChanged("RemoteLocations");
        }

        public async Task UpdateSelectedLocation(StraitLocation selectedStraitLocation)
        {
            _selectedLoacation = selectedStraitLocation;
            await UpdateCountryInfo(_selectedLoacation?.CountryId);
        }

        public async Task UpdateCountryInfo(string countryId)
        {
            // A null or empty id, including one from a null selected location, falls back to "CZ".
            if (string.IsNullOrEmpty(countryId))
                countryId = "CZ";
            await updateCountryInfo(countryId);
        }

        private async Task updateCountryInfo(string countryId)
        {
            CountryInfo = await _countryConfigurationService.LoadCountryInfo(countryId);
        }
    }
}
