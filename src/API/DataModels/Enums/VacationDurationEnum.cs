/*
 * Half or full vacation length, serialized as member-name strings.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum VacationDurationEnum
{
    [Description("HALF")]
    HALF,

    [Description("FULL")]
    FULL
}
