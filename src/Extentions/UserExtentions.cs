/*
 * Decides whether a user may approve by checking their roles for any one of four fixed role
 * identifiers.
 */
using GarreRex.APP.DataModels.Users;

namespace GarreRex.Extentions;

public static class UserExtentions
{
    public static bool CanApprove(this UserAppInfoItem user)
    {
        // A null user yields false rather than an exception.
        if (user == null) return false;
        if (!user.Roles.Any()) return false;
        if (user.Roles.Any(x => x.RoleId == "G_MANAGER")) return true;
        if (user.Roles.Any(x => x.RoleId == "S_MANAGER")) return true;
        if (user.Roles.Any(x => x.RoleId == "P_PARKING_MANAGER")) return true;
        if (user.Roles.Any(x => x.RoleId == "P_PARKING_APPROVAL")) return true;
        // Any other role identifier, including one that differs only in letter case, yields false.
        return false;
    }
}
