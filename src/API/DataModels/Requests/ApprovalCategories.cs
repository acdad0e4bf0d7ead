/*
 * Approval categories for parking, remote work, vacation and extra times; the type converter
 * writes member names as JSON strings, and each Description repeats that name.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests;

/// <summary>  
/// Represents the approval categories for requests.  
/// </summary>  
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ApprovalCategories
{
    /// <summary>
    /// Without explicit values, members number from zero in declaration order, so reordering
    /// changes their integers.
    /// </summary>
    [Description("APPROVAL_CATEGORY_EMPLOYEE_PARKING")]
    APPROVAL_CATEGORY_EMPLOYEE_PARKING,
    [Description("APPROVAL_CATEGORY_REMOTE_WORK")]
    APPROVAL_CATEGORY_REMOTE_WORK,
    [Description("APPROVAL_CATEGORY_VISITOR_PARKING")]
    APPROVAL_CATEGORY_VISITOR_PARKING,
    [Description("APPROVAL_CATEGORY_VACATION")]
    APPROVAL_CATEGORY_VACATION,
    [Description("APPROVAL_CATEGORY_EXTRATIMES")]
    APPROVAL_CATEGORY_EXTRATIMES,
}
