/*
 * Day kinds serialized by their short member codes; the Descriptions hold longer labels, which the
 * JSON converter does not use.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DayType
{
    [Description("Prázdný")]
    EMPTY,
    [Description("RemoteWork")]
    RW,
    [Description("OfficePlanning")]
    OP,
    [Description("Vacation")]
    VA,
    [Description("Holiday")]
    HOL,
    [Description("EmployeeParking")]
    EP,
    [Description("VisitorParking")]
    VP,
    [Description("ExtraTimes")]
    ET
}
