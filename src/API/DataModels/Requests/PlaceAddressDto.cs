namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// Ids of an office place, from country down to place.
/// </summary>
public class PlaceAddressDto
{
    public string CountryId { get; set; }
    public string LocationId { get; set; }
    public string FloorId { get; set; }
    public string PlaceId { get; set; }
}
