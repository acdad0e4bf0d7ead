/*
 * Day grouping key: a day kind, a date and a separate text for it.
 */
namespace GarreRex.API.DataModels.Requests.App.Interfaces;

public interface IGroupingDay
{  
    public RealDayType DayType { get; set; } 
    public string DateText { get; set; }
    public DateTime Date { get; set; }
}
