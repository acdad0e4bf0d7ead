/*
 * Approval status kinds serialized as member-name strings; values are fixed from 1 to 7, so
 * reordering members keeps their integers.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests;

/// <summary>  
/// Represents the approval status types for requests.  
/// </summary>  
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ApprovalStatusType
{
    /// <summary>
    /// Numbering starts at 1, so a default or unset value is 0, which matches no member.
    /// </summary>
    [Description("APPROVAL_STATUS_TYPE_APPROVED")]
    APPROVAL_STATUS_TYPE_APPROVED = 1,
    [Description("APPROVAL_STATUS_TYPE_WAITING")]
    APPROVAL_STATUS_TYPE_WAITING = 2,
    [Description("APPROVAL_STATUS_TYPE_NEW")]
    APPROVAL_STATUS_TYPE_NEW = 3,
    [Description("APPROVAL_STATUS_TYPE_DELETED")]
    APPROVAL_STATUS_TYPE_DELETED = 4,
    [Description("APPROVAL_STATUS_TYPE_REJECTED_OP")]
    APPROVAL_STATUS_TYPE_REJECTED_OP = 5,
    [Description("APPROVAL_STATUS_TYPE_REJECTED_VP")]
    APPROVAL_STATUS_TYPE_REJECTED_VP = 6,
    [Description("APPROVAL_STATUS_TYPE_REJECTED")]
    APPROVAL_STATUS_TYPE_REJECTED = 7
}
