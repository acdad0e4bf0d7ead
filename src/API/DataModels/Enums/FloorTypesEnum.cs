/*
 * Floor kinds plus ALL; unlike several sibling enums, no converter attribute is applied here.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Enums;

public enum FloorTypesEnum
{
    [Description("FLOOR_TYPE_PARKING")]
    FLOOR_TYPE_PARKING,
    [Description("FLOOR_TYPE_OFFICE")]
    FLOOR_TYPE_OFFICE,
    [Description("ALL")]
    ALL
}
