/*
 * Edit state of an ad-hoc request; None, value 0, is the default.
 */
namespace GarreRex.API.DataModels.Requests.Enums;

public enum AdHocRequestState
{
    None = 0,
    Changed = 1,
    New = 2,
    Deleted = 3
}
