/*
 * Occupancy states: free, occupied, temporary and own bookings, unknown and multibooking; no
 * converter attribute is applied, and each Description repeats its member name.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Requests;

public enum OccupancyStatusesEnum
{
    [Description("OCCUPANCY_STATUS_FREE")]
    OCCUPANCY_STATUS_FREE,
    [Description("OCCUPANCY_STATUS_OCCUPY")]
    OCCUPANCY_STATUS_OCCUPY,
    [Description("OCCUPANCY_STATUS_TEMP_BOOKED")]
    OCCUPANCY_STATUS_TEMP_BOOKED,
    [Description("OCCUPANCY_STATUS_MY_TEMP_BOOKING")]
    OCCUPANCY_STATUS_MY_TEMP_BOOKING,
    [Description("OCCUPANCY_STATUS_MY_BOOKING")]
    OCCUPANCY_STATUS_MY_BOOKING,
    /// <summary>
    /// UNKNOWN is not first, so the default value 0 is FREE, not UNKNOWN.
    /// </summary>
    [Description("OCCUPANCY_STATUS_UNKNOWN")]
    OCCUPANCY_STATUS_UNKNOWN,
    [Description("OCCUPANCY_STATUS_MULTIBOOKING")]
    OCCUPANCY_STATUS_MULTIBOOKING,
}
