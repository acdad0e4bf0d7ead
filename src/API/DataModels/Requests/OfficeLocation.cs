using GarreRex.API.DataModels.Places.App.Interfaces;

namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// A desk with its zone, floor, location and country, as the check-in page shows it.
/// </summary>
public class OfficeLocation : IPlace
{
    public string PlaceId { get; set; }
    public string PlaceName { get; set; }
    public string ZoneName { get; set; }
    public string FloorName { get; set; }
    public string LocationName { get; set; }
    public string LocationAddress { get; set; }
    public string CountryName { get; set; }
}
