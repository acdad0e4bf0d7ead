/*
 * Keeps an in-memory list of place addresses and fetches from the place service only the ids it
 * does not already hold, adding each fetched address to that list so later lookups for the same id
 * skip the service. The single-id overload wraps the array overload. Loading state is read from
 * the service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GarreRex.API.DataModels.Places;
using GarreRex.API.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace GarreRex.API.Services;

/// <summary>
/// Načítání Souřadnic by meléo být jen jednou pro každou adresu
/// Tahle jako singleton ukládá znalosti o adresách
/// </summary>
public class AddressesRepository : ObservableObject
{
    /// <summary>
    /// Performs the remote address queries and reports whether places are still loading.
    /// </summary>
    private readonly IPlaceService _placeService;
    public bool AddressesAreLoaded { get; set; } 
    public bool AddressesAreLoading => _placeService.PlacesAreLoading;

    /// <summary>
    /// Grows only; entries are never removed or refreshed.
    /// </summary>
    private readonly List<PlaceAddressView> _addresses = new();

    public AddressesRepository(IPlaceService placeService)
    {
        _placeService = placeService;
    }


    /// <summary>
    /// Returns null when the service has no address for the id.
    /// </summary>
    public async Task<PlaceAddressView?> GetAddressesByPlaceId(string placeId)
    {
        return (await GetAddressesByPlaceId(new string[] {placeId  })).FirstOrDefault();
    }


    /// <summary>
    /// Cached matches come first in the result, then newly fetched ones in the order of their ids.
    /// Ids the service does not return are left out.
    /// </summary>
    public async Task<List<PlaceAddressView>> GetAddressesByPlaceId(string[] ids)
    {
        var notFound = new List<string>();

        // Builds a query filter such as placeId in('B','') for ids A and B when only A is cached.
        // Each single quote in an id is doubled before it is wrapped in quotes.
        var sb = new StringBuilder("placeId in(");
        var ret = new List<PlaceAddressView>();
        foreach (var placeId in ids)
        {
            var address = _addresses.Find(x => x.PlaceId == placeId);
            if (address != null)
            {
                ret.Add(address);
            }
            else
            {
                notFound.Add(placeId);
                sb.Append($"'{placeId?.Replace("'", "''")}',");
            }
        }
        // The empty literal closes the list after the trailing comma. It also keeps the list valid
        // when every id was cached; the service is still called then, with in('').
        sb.Append("'')");


        var adrs = await _placeService.GetAddresses(sb.ToString());

        // A duplicate missing id matches the same fetched address each time, so it is added to the
        // result and the cache once per occurrence.
        foreach (var placeId in notFound)
        {
            var address = adrs.Find(x => x.PlaceId == placeId);
            if (address != null)
            {
                ret.Add(address);
                _addresses.Add(address);
            }
        }

        return ret;



    }

}
