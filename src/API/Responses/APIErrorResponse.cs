namespace GarreRex.API.Responses;

/// <summary>
/// Error response of the API; ExternalHttpClient falls back to its Message.
/// </summary>
public class APIErrorResponse
{
    public string Message { get; set; }
}
