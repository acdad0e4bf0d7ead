/*
 * Approval list filters; ALL comes first, so it is the default value 0.
 */
namespace GarreRex.API.DataModels.Requests;

public enum ApprovalFilterStatus
{
    ALL,
    REJECTED,
    APPROVED,
    WAITING
}
