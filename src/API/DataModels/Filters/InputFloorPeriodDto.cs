namespace GarreRex.API.DataModels.Filters;

/// <summary>
/// An empty ZoneTypeIds means all zones of the floor.
/// </summary>
public class InputFloorPeriodDto
{
    public string FloorId { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public string[] ZoneTypeIds { get; set; }
}
