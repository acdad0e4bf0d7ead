namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// One loaded employee parking booking ("employeeParkings").
/// </summary>
public class ParkingRequestDto : IRequestDto
{
    public string Id { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public string PlaceId { get; set; }
    public string LicensePlate { get; set; }
}
