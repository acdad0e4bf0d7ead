/*
 * Colleague categories; the type-level converter writes member names as JSON strings, so renaming
 * a member, including the trailing underscore in COLLEAGUE_TYPE_PROJECT_, changes the wire value.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

/// <summary>  
/// Represents the types of colleagues in the system.  
/// </summary>  
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ColleagueTypesEnum
{  
    [Description("COLLEAGUE_TYPE_REPORTING_TO_ME")]
    COLLEAGUE_TYPE_REPORTING_TO_ME,

    [Description("COLLEAGUE_TYPE_MY_TEAM")]
    COLLEAGUE_TYPE_MY_TEAM,

    [Description("COLLEAGUE_TYPE_MY_COLLEAGUES")]
    COLLEAGUE_TYPE_MY_COLLEAGUES,

    [Description("COLLEAGUE_TYPE_PROJECT_")]
    COLLEAGUE_TYPE_PROJECT_
}
