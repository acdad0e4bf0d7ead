namespace GarreRex.MsalClient.MSGraph.Models;

public class MsGraphApiSettings
{
    /// <summary>
    /// Scopes used for both silent and interactive token requests.
    /// </summary>
    public IEnumerable<string> Scopes { get; set; }

    /// <summary>
    /// The Graph service root, e.g. http://127.0.0.1:5080/graph/v1.0 (key MsGraphApi:BaseUri).
    /// </summary>
    public string BaseUri { get; set; }
}
