namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// A parking place with its floor and the licence plate used there.
/// </summary>
public class ParkingPlaceAddressDto
{
    public string PlaceId { get; set; }
    public string FloorId { get; set; }
    public string LicensePlate { get; set; }
}
