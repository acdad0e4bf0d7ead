/*
 * Fetches office, address, place and country data from the booking API through ExternalHttpClient.
 * Every public call sets a loading flag, awaits one GET or POST, and clears the flag on return. On
 * an exception it shows a popup with a localized title and the exception message, then returns
 * null or an empty collection instead of rethrowing. PlacesAreLoading is shared by the four place
 * calls, and CountriesAreLoading is used only by the country call.
 */
using CommunityToolkit.Maui.Core.Extensions;
using GarreRex.API.DataModels.Filters;
using GarreRex.API.DataModels.Places;
using GarreRex.API.DataModels.Places.App;
using GarreRex.API.DataModels.Requests;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Utils;
using System.Net.Http.Json;
using System.Text.Json;

namespace GarreRex.API.Services.Interfaces
{
    public class PlaceService : IPlaceService
    {
        /// <summary>
        /// Injected once; every request names ApiType.BookingAPI.
        /// </summary>
        private readonly ExternalHttpClient _httpClient;
        /// <summary>
        /// Set true when a call starts and false when it returns, normally or after an error.
        /// </summary>
        public bool PlacesAreLoading { get; private set; }
        /// <summary>
        /// Tracks only LoadCountryLocations, kept apart from the place calls.
        /// </summary>
        public bool CountriesAreLoading { get; private set; }

        public PlaceService(ExternalHttpClient httpClient)
        {
            this._httpClient = httpClient;
        }

        /// <summary>
        /// GETs the office location for a place id, which is upper-cased first, so "ab-1" and
        /// "AB-1" ask for the same place. After any failure it returns null once the popup call
        /// completes. A null placeId throws from ToUpper before the try block, so that error
        /// reaches the caller with no popup.
        /// </summary>
        public async Task<GarreRex.API.DataModels.Requests.OfficeLocation> LoadOfficeAsync(string placeId)
        {
            PlacesAreLoading = true;

            string path = "Place/getOfficeLocationByPlaceId?placeId=" + placeId.ToUpper();

            try
            {
                var response = await _httpClient.Get<OfficeLocation>(path, ApiType.BookingAPI);

                PlacesAreLoading = false;
                return response;
            }
            catch (BusinessLayerException ex)
            {
                // The catches run from most specific to the general Exception, and each one picks
                // the popup title for its kind of failure.
                await MessagePopup.ShowOkMessage(Resources.localization.apiResponseError, ex.Message);
                PlacesAreLoading = false;
                return null;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.CommunicationError, ex.Message);
                PlacesAreLoading = false;
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                // Unauthorized errors get an empty title and show only the message.
                await MessagePopup.ShowOkMessage("", ex.Message);
                PlacesAreLoading = false;
                return null;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.unexpectedError, ex.Message);
                PlacesAreLoading = false;
                return null;
            }
        }

        /// <summary>
        /// Inserts filter unchanged into the OData $filter query, so the caller must pass a valid,
        /// already escaped expression. Any failure yields an empty list.
        /// </summary>
        public async Task<List<PlaceAddressView>> GetAddresses(string filter)
        {
            PlacesAreLoading = true;
            try
            {
                string path = $"odata/PlaceAddressView?$filter={filter}";

                PlaceAddressView[] address = await _httpClient.Get<PlaceAddressView[]>(path, ApiType.BookingAPI);

                PlacesAreLoading = false;
                // A null body makes ToList throw, and the general catch turns that into the
                // unexpected-error popup and an empty list.
                return address.ToList();
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.apiResponseError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceAddressView>();
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.CommunicationError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceAddressView>();
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceAddressView>();
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.unexpectedError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceAddressView>();
            }
        }

        /// <summary>
        /// POSTs the floor, the period and the zone type ids as one InputFloorPeriodDto body. It
        /// returns the places sent back, or an empty list on failure.
        /// </summary>
        public async Task<List<PlaceDo>> GetAvailableAddresses(string floorId, DateTime from, DateTime to, string[] zoneTypeIds)
        {
            PlacesAreLoading = true;
            try
            {
                var floorPeriod = new InputFloorPeriodDto()
                {
                    FloorId = floorId,
                    DateFrom = from,
                    DateTo = to,
                    ZoneTypeIds = zoneTypeIds
                };

                string path = $"Mobile/getAvailableAddresses";

                PlaceDo[] addressesFree = await _httpClient.Post<PlaceDo[]>(path, floorPeriod, ApiType.BookingAPI);
                PlacesAreLoading = false;
                return addressesFree.ToList();
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.apiResponseError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceDo>();
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.CommunicationError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceDo>();
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceDo>();
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.unexpectedError, ex.Message);
                PlacesAreLoading = false;
                return new List<PlaceDo>();
            }
        }

        /// <summary>
        /// Queries BookingsWithPlaceZone for usable places on one floor whose booking overlaps
        /// from–to. Results are ordered by status, then zone name, then place name.
        /// </summary>
        public async Task<BookingsWithPlaceZone[]> LoadAvailablePlacesAsync(string floorId, DateTime from, DateTime to)
        {
            PlacesAreLoading = true;
            try
            {
                string orderby = "status,zoneName,placeName";
                // Single quotes in floorId are doubled, as OData string literals require, so a'b
                // becomes 'a''b'. A null floorId interpolates as empty and gives floorId eq ''.
                string filter = $"(placeStatusTypeId eq 'PLACE_STATUS_TYPE_USEABLE') and (floorId eq '{floorId?.Replace("'", "''")}') and {availableDateFilter(from, to)}";

                BookingsWithPlaceZone[] addressesFree = await _httpClient.Get<BookingsWithPlaceZone[]>($"odata/BookingsWithPlaceZone?$orderby={orderby}&$filter={filter}", ApiType.BookingAPI);
                foreach (var addressFree in addressesFree)
                {
                    // For example, A_1_2 becomes A-1-2. A row with a null PlaceId throws here, and
                    // the general catch handles it.
                    addressFree.PlaceId = addressFree.PlaceId.Replace('_', '-');
                }
                PlacesAreLoading = false;
                return addressesFree;
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.apiResponseError, ex.Message);
                PlacesAreLoading = false;
                // Callers get an empty array, not null, on every failure path.
                return new BookingsWithPlaceZone[0];
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.CommunicationError, ex.Message);
                PlacesAreLoading = false;
                return new BookingsWithPlaceZone[0];
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                PlacesAreLoading = false;
                return new BookingsWithPlaceZone[0];
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.unexpectedError, ex.Message);
                PlacesAreLoading = false;
                return new BookingsWithPlaceZone[0];
            }
        }

        /// <summary>
        /// Builds an OData clause matching bookings that overlap the span: inside it, covering it,
        /// overlapping its start or its end, or equal to it.
        /// </summary>
        string availableDateFilter(DateTime DateFrom, DateTime DateTo)
        {
            // Format "s" gives yyyy-MM-ddTHH:mm:ss with no zone and no fraction of a second, and
            // "Z" is appended whatever the Kind is. So 14:30 local is sent as 14:30 UTC.
            string dateFrom = DateFrom.ToString("s") + "Z";
            string dateTo = DateTo.ToString("s") + "Z";

            // Worked case for the span 10:00–12:00: a booking from 09:00 to 10:00 fails all five
            // clauses because clause three needs dateTo gt 10:00, so bookings that only touch the
            // span are left out. A booking from 09:00 to 11:00 matches clause three.
            var filter = $"((dateFrom ge {dateFrom}) and (dateTo le {dateTo}))";
            filter += $" or ((dateFrom le {dateFrom}) and (dateTo ge {dateTo}))";
            // Clause three matches a booking that starts at or before the span and ends inside it.
            // The gt test drops one that ends exactly at the span start.
            filter += $" or (((dateFrom le {dateFrom}) and (dateTo le {dateTo})) and (dateTo gt {dateFrom}))";
            // Clause four matches a booking that starts inside the span and ends at or after it.
            // The lt test drops one that starts exactly at the span end.
            filter += $" or (((dateFrom gt {dateFrom}) and (dateTo ge {dateTo})) and (dateFrom lt {dateTo}))";
            filter += $" or ((dateFrom eq {dateFrom}) and (dateTo eq {dateTo}))";

            // The outer parentheses keep the or-chain as one term when the caller joins it with
            // and.
            return $"({filter})";
        }

        /// <summary>
        /// GETs Mobile/getLocation and converts each CountryLocationsDto with an explicit cast to
        /// CountryLocations. Any failure gives an empty list.
        /// </summary>
        public async Task<List<CountryLocations>> LoadCountryLocations()
        {
            CountriesAreLoading = true;
            try
            {
                var locations = await _httpClient.Get<CountryLocationsDto[]>($"Mobile/getLocation", ApiType.BookingAPI);
                CountriesAreLoading = false;
                return locations.ToList().ConvertAll(x => (CountryLocations)x);
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.apiResponseError, ex.Message);
                CountriesAreLoading = false;
                return new List<CountryLocations>();
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.CommunicationError, ex.Message);
                CountriesAreLoading = false;
                return new List<CountryLocations>();
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                CountriesAreLoading = false;
                return new List<CountryLocations>();
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(Resources.localization.unexpectedError, ex.Message);
                CountriesAreLoading = false;
                return new List<CountryLocations>();
            }
        }
    }
}
