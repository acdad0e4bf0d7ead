namespace GarreRex.API.Responses;

/// <summary>
/// Error body of a failed API action; ExternalHttpClient shows its Message.
/// </summary>
public class APIActionResultContent
{
    public string Message { get; set; }
}
