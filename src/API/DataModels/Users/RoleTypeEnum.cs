/*
 * Role codes whose Descriptions repeat member names; no converter attribute is applied, and the
 * P_, S_, G_ and A_ prefixes are part of each name as written.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Users;

public enum RoleTypeEnum
{
    [Description("P_PARKING_MANAGER")]
    P_PARKING_MANAGER,
    [Description("P_RECEPTION")]
    P_RECEPTION,
    [Description("P_PARKING_APPROVAL")]
    P_PARKING_APPROVAL,
    [Description("S_MANAGER")]
    S_MANAGER,
    [Description("G_MANAGER")]
    G_MANAGER,
    [Description("A_USER_ROLES_ADMIN")]
    A_USER_ROLES_ADMIN,
    [Description("P_MANUAL_VACATION")]
    P_MANUAL_VACATION,
    [Description("P_EMERGENCY_ALLOWED")]
    P_EMERGENCY_ALLOWED
}  
