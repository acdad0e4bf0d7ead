namespace GarreRex.API.DataModels.Requests;

/// <summary>
/// Description and location code of a remote work.
/// </summary>
public class RemoteWorkDto
{
    public string Description { get; set; }
    public string Location { get; set; }
}
