namespace GarreRex.API.DataModels.Users;

/// <summary>
/// One role of an employee; RoleId is a role code such as G_MANAGER or T_APPROVED_PARKING.
/// </summary>
public class SimpleUserRoleDo
{
    public string RoleId { get; set; }
}
