/*
 * Holds one row of the OData BookingsWithPlaceZone feed: a place with its floor and zone, plus any
 * booking period, status and requesting user.
 */
using GarreRex.API.DataModels.Requests;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Places
{
    public class BookingsWithPlaceZone
    {
        public string? Status { get; set; }
        public string? RequestedForUserId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public SimpleUserInfo? RequestedForUser { get; set; }
        /// <summary>
        /// PlaceService.LoadAvailablePlacesAsync replaces each underscore here with a hyphen after
        /// loading.
        /// </summary>
        public string PlaceId { get; set; }
        public string? PlaceName { get; set; }
        public string FloorId { get; set; }
        public string? ZoneName { get; set; }
        public string? PlaceStatusTypeId { get; set; }
        public string PlaceTypeId { get; set; }
        public string ZoneTypeId { get; set; }
    }
}
