/*
 * Holds a start and end DateTime bounding a time period.
 */
namespace GarreRex.API.DataModels.Filters;

public class InputTimePeriodDto
{
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
}
