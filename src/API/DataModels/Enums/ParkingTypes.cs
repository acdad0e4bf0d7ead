/*
 * Parking kinds serialized as member-name strings through the type converter; each Description
 * repeats its member name.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ParkingTypes
{
    [Description("PARKING_TYPE_VISITOR")]
    PARKING_TYPE_VISITOR,
    [Description("PARKING_TYPE_EMPLOYEE")]
    PARKING_TYPE_EMPLOYEE,
    [Description("PARKING_TYPE_APPROVED")]
    PARKING_TYPE_APPROVED
}
