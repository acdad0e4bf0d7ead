namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// A user as the booking API names one inside a request.
/// </summary>
public class SimpleUserInfo
{
    public string UserId { get; set; }
    public string DisplayName { get; set; }
    public string Mail { get; set; }
}
