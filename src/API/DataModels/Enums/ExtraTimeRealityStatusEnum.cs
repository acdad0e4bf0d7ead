using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

/// <summary>  
/// Represents the status of an extra time reality.  
/// </summary>  
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ExtraTimeRealityStatusEnum
{
    /// <summary>  
    /// New extra time reality status.  
    /// </summary>  
    [Description("EXTRA_TIME_REALITY_STATUS_NEW")]
    EXTRA_TIME_REALITY_STATUS_NEW,

    /// <summary>  
    /// Extra time reality status waiting for approval.  
    /// </summary>  
    [Description("EXTRA_TIME_REALITY_STATUS_WAITING")]
    EXTRA_TIME_REALITY_STATUS_WAITING,

    /// <summary>  
    /// Extra time reality status approved.  
    /// </summary>  
    [Description("EXTRA_TIME_REALITY_STATUS_APPROVED")]
    EXTRA_TIME_REALITY_STATUS_APPROVED,

    /// <summary>  
    /// Partial extra time reality status.  
    /// </summary>  
    [Description("EXTRA_TIME_REALITY_STATUS_PARTIAL")]
    EXTRA_TIME_REALITY_STATUS_PARTIAL,

    /// <summary>  
    /// Extra time reality status rejected.  
    /// </summary>  
    [Description("EXTRA_TIME_REALITY_STATUS_REJECTED")]
    EXTRA_TIME_REALITY_STATUS_REJECTED
}
