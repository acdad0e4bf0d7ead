/*
 * Plain holder pairing an optional status name with an ApprovalFilterStatus.
 */
using GarreRex.API.DataModels.Requests;

namespace GarreRex.API.Services.Model;

public class StatusDo
{
    public string? StatusName { get; set; }
    public ApprovalFilterStatus StatusId { get; set; }
}
