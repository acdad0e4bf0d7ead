/*
 * Groups one country's locations; PlaceService converts each to CountryLocations after loading.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Places
{
    public class CountryLocationsDto
    {
        public Country Country { get; set; }

        public List<LocationFloorsDto> Locations { get; set; }
    }
}
