/*
 * Place service contract: loading flags, an office by place id, filtered addresses, available
 * places for a floor, date range and zone types, and country locations.
 */
using GarreRex.API.DataModels.Places;
using GarreRex.API.DataModels.Places.App;
using GarreRex.API.DataModels.Requests;

namespace GarreRex.API.Services.Interfaces;

public interface IPlaceService
{
    bool PlacesAreLoading { get; }
    bool CountriesAreLoading { get; }
    Task<OfficeLocation> LoadOfficeAsync(string placeId);
    Task<List<PlaceAddressView>> GetAddresses(string filter);
    Task<List<PlaceDo>> GetAvailableAddresses(string floorId, DateTime from, DateTime to, string[] zoneTypeIds);
    Task<List<CountryLocations>> LoadCountryLocations();
}
