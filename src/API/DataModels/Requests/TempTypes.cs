/*
 * Temp booking kinds serialized by member name; UNKNOWN is -1 so default 0 is BOOKING, and
 * ADHOC_REMOTE jumps to 20, leaving 3 to 19 unnamed.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum TempTypes
{
    [Description("TEMP_TYPE_UNKNOWN")]
    TEMP_TYPE_UNKNOWN = -1,
    [Description("TEMP_TYPE_BOOKING")]
    TEMP_TYPE_BOOKING = 0,
    [Description("TEMP_TYPE_PARKING")]
    TEMP_TYPE_PARKING = 1,
    [Description("TEMP_TYPE_PARKING_VISITOR")]
    TEMP_TYPE_PARKING_VISITOR = 2,
    [Description("TEMP_TYPE_ADHOC_REMOTE")]
    TEMP_TYPE_ADHOC_REMOTE = 20,
}
