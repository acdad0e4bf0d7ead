/*
 * Backs a colleague search and a view of a colleague's bookings. It searches directory users
 * through graphService, keeps the selected colleague and date, and loads that colleague's bookings
 * for the date with addresses and remote locations attached. Changing SelectedColleague or
 * SelectedDate starts a bookings load on a background task, and changing EmpName starts a new
 * search. The getters of ColleaguesRequests and Colleagues start a load on first read and return
 * an empty list or null meanwhile, relying on change notifications to update bindings. A load
 * counter lets only the newest bookings load publish its result, and an interlocked flag allows
 * one search at a time, rerunning when EmpName changed meanwhile.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.DataModels.Users;
using GarreRex.API.Services.Helpers;
using GarreRex.API.Services.Interfaces;
using PlaceAddressView = GarreRex.API.DataModels.Places.PlaceAddressView;
using GarreRex.APP.DataModels.Requests;
using GarreRex.APP.DataModels.Users;

namespace GarreRex.API.Services;

public partial class FindColleaguesRepository(IAuthenticationService authService,
    IBookingService bookingService, LoggingRepository loggingRepo,
    IMsGraphService graphService, RemoteLocationRepository remoteLocationRepository, AddressesRepository addressesRepository,
    UserAvatarRepository avatarRepository) : ObservableObject
{
    /// <summary>
    /// The DI singleton, for XAML that names it through x:Static.
    /// </summary>
    public static FindColleaguesRepository Instance => MauiProgram.GetService<FindColleaguesRepository>()!;

    #region Bottom Sheet Booking Reservation Methods

    private bool _colleaguesRequestsLoading;
    /// <summary>
    /// Incremented by each bookings load that passes its input checks. A load keeps the value it
    /// got and publishes only if that value is still current, so an older load that finishes late
    /// is dropped. Example: loads get 3 and then 4; if load 3 finishes last, 3 != 4 and its result
    /// is discarded.
    /// </summary>
    private int _colleaguesRequestsLoad;
    /// <summary>
    /// Null until a first result is set; the getter uses null to decide whether to start a load.
    /// </summary>
    private List<IRequestItem>? _colleaguesRequests;
    /// <summary>
    /// Starts at the current local date and time, so choosing a colleague can load bookings right
    /// away.
    /// </summary>
    private DateTime? _selectedDate = DateTime.Now;

    public bool CanReloadColleagues => !ColleaguesRequestsLoading;

    public bool ColleaguesRequestsLoading
    {
        get => _colleaguesRequestsLoading;
        set
        {
            // Notifications fire only on a real change, from a background task, together with the
            // two properties derived from this flag.
            if (_colleaguesRequestsLoading != value)
            {
                _colleaguesRequestsLoading = value;
                Task.Run(() =>
                {
                    OnPropertyChanged(nameof(ColleaguesRequestsLoading));
                    OnPropertyChanged(nameof(DateTimeSelectorEnabled));
                    OnPropertyChanged(nameof(CanReloadColleagues));
                });
            }
        }
    }

    public List<IRequestItem> ColleaguesRequests
    {
        get
        {
            // Once any list has been set, even an empty one, it is returned as is and reading no
            // longer starts a load.
            if (_colleaguesRequests != null)
                return _colleaguesRequests;
            // Until then, each read starts a load unless the loading flag is already on, and
            // returns a fresh empty list; the real list arrives through the ColleaguesRequests
            // notification.
            if (!ColleaguesRequestsLoading)
                Task.Run(LoadColleagueBookings!);
            return new List<IRequestItem>();
        }
        set
        {
            _colleaguesRequests = value;
            OnPropertyChanged(nameof(ColleaguesRequests));
        }
    }

    /// <summary>
    /// Read from the repository on every access, so it sees locations loaded later in
    /// loadColleagueBookings.
    /// </summary>
    private RemoteTypeCollectionDto? RemoteLocations => remoteLocationRepository.RemoteLocations;

    [RelayCommand]
    public async Task LoadColleagueBookings()
    {
        // A load needs a date, a selected colleague and that colleague's user id. Otherwise the
        // loading flag is pulsed on and off for about 100 ms and the list is cleared, so the view
        // shows a brief load and an empty result.
        if (SelectedDate.HasValue && SelectedColleague != null && !string.IsNullOrEmpty(SelectedColleague.UserId))
            await loadColleagueBookings(SelectedDate.Value, SelectedColleague.UserId);
        else
        {
            ColleaguesRequestsLoading = true;
            await Task.Delay(100);
            ColleaguesRequestsLoading = false;
            ColleaguesRequests = new List<IRequestItem>();
        }
    }

    private async Task loadColleagueBookings(DateTime date, string userId)
    {
        // Each guard below logs a warning and returns before the loading flag or the load counter
        // is touched.
        if (date == default(DateTime))
        {
            loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - not started cause has no date input",
                LoggingDataType.Warning);
            await Task.Delay(100);
            return;
        }

        if (string.IsNullOrEmpty(userId))
        {
            loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - not started cause has no uderId input",
                LoggingDataType.Warning);
            await Task.Delay(100);
            return;
        }

        if (!authService.IsLoggedIn)
        {
            loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - not started cause user is not logged in",
                LoggingDataType.Warning);
            await Task.Delay(100);
            return;
        }

        ColleaguesRequestsLoading = true;
        // Only the latest load may fill the list and clear the flag; an older one that ends later is dropped.
        var load = Interlocked.Increment(ref _colleaguesRequestsLoad);
        var res = new List<IRequestItem>();
        loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - load started for " + $"{date.Date:d}" + " and " +
                            userId);

        // The date is converted to UTC for the service call; the closing log line therefore prints
        // the converted date, while the opening one printed the local one.
        date = DateTimeHelper.SwitchToUtc(date);

        try
        {
            var result = await bookingService.LoadColleagueBookingAsync_T(date, userId);

            // An empty result is published from a background task, where the counter check drops
            // it if a newer load has started. The method returns early here, so only that task
            // clears the loading flag for this path.
            if (result.Count == 0)
            {
                Task.Run(() =>
                {
                    if (load != _colleaguesRequestsLoad) return;
                    ColleaguesRequestsLoading = false;
                    ColleaguesRequests = new List<IRequestItem>();
                    loggingRepo.LogInfo(
                        nameof(loadColleagueBookings) +
                        " - load interrupted no records found and may be error behind", LoggingDataType.Warning);
                });
                return;
            }

            // Place ids from office plannings and parkings are collected without duplicates, so
            // all their addresses are fetched in one call; with no ids the address list stays
            // empty.
            var officeIds = result.SelectMany(x => x.OfficePlannings).Select(x => x.PlaceId).Distinct().ToList();
            var parkingIds = result.SelectMany(x => x.EmployeeParkings).Select(x => x.PlaceId).Distinct().ToList();

            var addresses = new List<PlaceAddressView>();
            if (parkingIds.Any() || officeIds.Any())
            {
                addresses = await addressesRepository.GetAddressesByPlaceId(officeIds.Concat(parkingIds).ToArray());
                loggingRepo.LogInfo("Loaded addresses for AdHocRequests");
            }

            // Remote locations are loaded once if the repository has none yet; if they are still
            // null afterwards, the loop below adds no requests.
            if (RemoteLocations == null)
            {
                await remoteLocationRepository.LoadRemotesLocations();
                loggingRepo.LogInfo("Loaded remote locations for AdHocRequests");
            }

            foreach (var adHocRequestDto in result)
            {
                if (RemoteLocations != null)
                {
                    var requests = adHocRequestDto.ToListOfAdHocRequestDo(addresses,
                        RemoteLocations.Result, true);
                    res.AddRange(requests);
                }
            }

            // Sorted by start date; on equal dates parking requests come first, because false
            // orders before true.
            res = res.OrderBy(r => r.DateFrom).ThenBy(r => r.RequestType != RequestType.Parking).ToList();
            if (load == _colleaguesRequestsLoad) ColleaguesRequests = new List<IRequestItem>(res);
            loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - load finished for " + $"{date.Date:d}" + " and " +
                                userId + " with " + res.Count + " records");
        }
        catch (Exception exception)
        {
            loggingRepo.LogInfo(nameof(loadColleagueBookings) + " - error on load or final processing",
                exception.Message, LoggingDataType.Error);
            // On error the newest load publishes an empty list, so a previous colleague's bookings
            // are not left on screen.
            if (load == _colleaguesRequestsLoad) ColleaguesRequests = new List<IRequestItem>();
        }

        Console.WriteLine(nameof(loadColleagueBookings) + " - CurrentAdHocRequestsLoading = false");
        // Reached after success and after any caught error, so the latest load always clears the
        // flag on these paths.
        if (load == _colleaguesRequestsLoad) ColleaguesRequestsLoading = false;
    }

    #endregion
    
    #region Bottom Sheet Search Colleagues

    private bool _colleaguesLoading;
    private List<UserAppInfoItem>? _colleagues;
    private UserAppInfoItem? _selectedColleague;

    /// <summary>
    /// Unlike ColleaguesRequestsLoading, this setter notifies on every assignment, whether the
    /// value changed or not.
    /// </summary>
    public bool ColleaguesLoading
    {
        get => _colleaguesLoading;
        set
        {
            _colleaguesLoading = value;
            OnPropertyChanged(nameof(ColleaguesLoading));
        }
    }

    public List<UserAppInfoItem>? Colleagues
    {
        get
        {
            // The first read while no list exists starts a search with no text, which lists
            // colleagues around the user; this read may still return null before the search sets a
            // list.
            if (_colleagues == null)
                Task.Run(() => { return SearchColleagues(); });

            return _colleagues;
        }
        set
        {
            _colleagues = value;
            OnPropertyChanged(nameof(Colleagues));
        }
    }

    public UserAppInfoItem? SelectedColleague
    {
        get => _selectedColleague;
        set
        {
            // Comparing by UserId means that picking the same user again, or null when nothing is
            // selected, does nothing. Any other change starts a bookings load for the current
            // SelectedDate.
            if (_selectedColleague?.UserId == value?.UserId) return;
            _selectedColleague = value;
            Task.Run(LoadColleagueBookings!);
            OnPropertyChanged(nameof(SelectedColleague));
        }
    }

    public async Task SearchColleagues(string? searchedString = null)
    {
        // An empty list replaces null first, so the Colleagues getter stops starting new searches
        // while this one runs.
        if (_colleagues == null)
            Colleagues = new List<UserAppInfoItem>();

        // Interlocked.Exchange sets the busy flag and returns its old value, so a call made while
        // a search runs returns at once. The running search's check at the end then picks up the
        // newer text.
        if (Interlocked.Exchange(ref _colleaguesLoading, true)) return;
        // Records the text this search actually uses, for the comparison with EmpName at the end.
        _lastCalledEmpName = searchedString == null ? string.Empty : searchedString;

        // With no text, colleagues around the current user are listed; otherwise users are
        // searched by the text. Either way each user is paired with a profile picture from
        // avatarRepository.
        if (string.IsNullOrEmpty(searchedString))
        {
            try
            {
                ColleaguesLoading = true;
                var colleaguesAroundMe = await graphService.SearchColleaguesAroundMe();
                Colleagues = colleaguesAroundMe.Select(r =>
                    new UserAppInfoItem(r, avatarRepository
                        .GetProfilePicture(r.Mail))).ToList();
                ColleaguesLoading = false;
            }
            catch (Exception exception)
            {
                ColleaguesLoading = false;
                loggingRepo.LogInfo("Error by loading Colleagues around You.", exception.Message,
                    LoggingDataType.Error);
            }
        }
        else
        {
            try
            {
                ColleaguesLoading = true;
                var foundUsers = await graphService.SearchUsers(searchedString);
                Colleagues = foundUsers.Select(r =>
                    new UserAppInfoItem(r, avatarRepository
                        .GetProfilePicture(r.Mail))).ToList();
                ColleaguesLoading = false;
            }
            catch (Exception exception)
            {
                ColleaguesLoading = false;
                loggingRepo.LogInfo("Error by search Colleagues by name and email", exception.Message,
                    LoggingDataType.Error);
            }
        }

        // check if search EmpName has changed in the mean time
        // the debounce timer and loading block of one request per time has old search string
        // therefore if EmpName is changed it should fetch after last Method-call has completed
        if ((EmpName ?? string.Empty) != _lastCalledEmpName)
        {
            await Task.Delay(500); // just debounce to be sure
            // The busy flag was cleared above, so this recursive call runs. Searching repeats
            // until EmpName stops changing between the start and end of a search.
            await SearchColleagues(EmpName);
        }
    }

    /// <summary>
    /// Invoked without a null check by the SelectedDate setter after a date change, so it must be
    /// set before the date can change.
    /// </summary>
    public Action CloseBottomSheeet { get; set; }

    public DateTime? SelectedDate
    {
        get => _selectedDate;
        set
        {
            // A changed date notifies, closes the bottom sheet and starts a bookings load, each on
            // its own background task, so their order is not fixed.
            if (value != _selectedDate)
            {
                _selectedDate = value;
                Task.Run(() =>
                {
                    OnPropertyChanged(nameof(SelectedDate));
                    OnPropertyChanged(nameof(SelectedDateText));
                    CloseBottomSheeet();
                });
                Task.Run(LoadColleagueBookings!);
            }
        }
    }

    public string SelectedDateText
    {
        get
        {
            // The format gives a short day name, the day without a leading zero, an abbreviated
            // month and a four-digit year in the current culture; an unset date shows n/a.
            if (SelectedDate != null) return SelectedDate.Value.ToString("ddd d.MMM yyyy");
            return "n/a";
        }
    }

    /// <summary>
    /// Date selection is disabled while a bookings load runs, and is re-enabled through the
    /// notification raised by ColleaguesRequestsLoading.
    /// </summary>
    public bool DateTimeSelectorEnabled => ColleaguesRequestsLoading == false;

    private string? _empName = String.Empty;
    /// <summary>
    /// Holds the text of the latest search started, compared against EmpName when a search ends.
    /// </summary>
    private string? _lastCalledEmpName = String.Empty;

    public string? EmpName
    {
        get => _empName;
        set
        {
            // Each change of text starts a search at once. If a search is already running, the new
            // call returns early, and the running one reruns with the newest text when it
            // finishes.
            if (value != _empName)
            {
                _empName = value;
                OnPropertyChanged(nameof(EmpName));
                Task.Run(async () => { await SearchColleagues(EmpName); });
            }
        }
    }

    #endregion
}
