/*
 * Real day kinds with explicit values; None, 0, is the default.
 */
namespace GarreRex.API.DataModels.Requests;

public enum RealDayType
{
    None = 0,
    Vacation = 1,
    StateHolidays = 2,
    Weekend = 3
}
