/*
 * Zone categories with Descriptions mirroring member names; no converter attribute is applied, so
 * their JSON form depends on serializer options rather than member names.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Enums;

public enum ZoneTypes
{
    [Description("ZONE_TYPE_VISITOR_PARKING")]
    ZONE_TYPE_VISITOR_PARKING,
    [Description("ZONE_TYPE_EMPLOYEE_PARKING")]
    ZONE_TYPE_EMPLOYEE_PARKING,
    [Description("ZONE_TYPE_PROJECT_ROOM")]
    ZONE_TYPE_PROJECT_ROOM,
    [Description("ZONE_TYPE_OFFICE_N_MEET")]
    ZONE_TYPE_OFFICE_N_MEET,
    [Description("ZONE_TYPE_OPEN_SPACE")]
    ZONE_TYPE_OPEN_SPACE,
}
