/*
 * Place contract exposing identity, zone, floor, location, address and country as settable
 * strings.
 */
namespace GarreRex.API.DataModels.Places.App.Interfaces;

public interface IPlace
{
    string PlaceId { get; set; }
    string PlaceName { get; set; }
    string ZoneName { get; set; }
    string FloorName { get; set; }
    string LocationName { get; set; }
    string LocationAddress { get; set; }
    string CountryName { get; set; }
}
