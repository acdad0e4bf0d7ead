using GarreRex.API.DataModels.Places.App.Interfaces;

namespace GarreRex.API.DataModels.Places
{
    /// <summary>
    /// Address of a place, from the place up to its country.
    /// </summary>
    public class PlaceAddressView : IPlace
    {
        public string PlaceId { get; set; }
        public string PlaceName { get; set; }
        public string ZoneName { get; set; }
        public string FloorName { get; set; }
        public string LocationName { get; set; }
        public string LocationAddress { get; set; }
        public string CountryName { get; set; }
    }
}
