/*
 * Approval service contract: load requests with user info, approve or reject a batch, and query
 * past waiting or approved requests.
 */
using GarreRex.API.DataModels.Requests.T;

namespace GarreRex.API.Services.Interfaces;

public interface IApprovalService
{
    public bool RequestsAreLoading { get; set; }

    public Task<List<RemotesTWithUserInfo>> LoadApprovalOdataAsync();
    public Task<bool> ApproveOrRejectRequest_T(bool approve, RequestSimpleInputDto[] reqs);
    public Task<int> CountOfWaitingInPast();
    
    public Task<bool> ApprovedInPast();
}
