namespace GarreRex.API.DataModels.Filters;

/// <summary>
/// The day and the colleague (Graph object id) whose bookings are loaded.
/// </summary>
public class InputFindColleagueLoadTDto
{
    public DateTime Date { get; set; }
    public string UserId { get; set; }
}
