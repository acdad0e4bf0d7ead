/*
 * Outcome states read by ResultInfoDto.Result, which serializes them as name strings.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Enums;

public enum ResultInfoEnum
{
    [Description("SUCCESS")]
    SUCCESS,
    
    [Description("PARTIALLY_SUCCESS")]
    PARTIALLY_SUCCESS,

    [Description("FAILED")]
    FAILED
}
