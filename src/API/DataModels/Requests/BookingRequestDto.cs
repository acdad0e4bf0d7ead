namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// One loaded office booking ("officePlannings"); CheckInDate is null until the user checks in.
/// </summary>
public class BookingRequestDto : IRequestDto
{
    public string Id { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public string PlaceId { get; set; }
    public bool BusinessTrip { get; set; }
    public DateTime? CheckInDate { get; set; }
}
