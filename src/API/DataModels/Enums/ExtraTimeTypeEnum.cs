using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

/// <summary>  
/// Enum representing the types of extra time.  
/// </summary>  
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ExtraTimeTypeEnum
{
    /// <summary>  
    /// Represents overtime.  
    /// </summary>  
    [Description("EXTRA_TIME_TYPE_OVERTIME")]
    EXTRA_TIME_TYPE_OVERTIME,

    /// <summary>  
    /// Represents emergency.  
    /// </summary>  
    [Description("EXTRA_TIME_TYPE_EMERGENCY")]
    EXTRA_TIME_TYPE_EMERGENCY
}
