/*
 * Group kinds serialized by member name; each Description text matches its member name exactly.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum GroupTypesEnum
{
    [Description("GROUP_TYPE_PROJECT")]
    GROUP_TYPE_PROJECT,
    [Description("GROUP_TYPE_PERSONAL")]
    GROUP_TYPE_PERSONAL
}
