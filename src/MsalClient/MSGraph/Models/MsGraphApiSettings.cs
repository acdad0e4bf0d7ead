namespace GarreRex.MsalClient.MSGraph.Models;

public class MsGraphApiSettings
{
    /// <summary>
    /// Scopes used for both silent and interactive token requests.
    /// </summary>
    public IEnumerable<string> Scopes { get; set; }
}
