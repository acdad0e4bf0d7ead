namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// Names the booking to delete.
/// </summary>
public class SimpleRequestDto
{
    public string Id { get; set; }
}
