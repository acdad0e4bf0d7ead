/*
 * Settable approval status id with read-only approved, rejected and waiting flags; the same
 * pairing exists for a temporary error text.
 */
namespace GarreRex.API.DataModels.Requests.App.Interfaces;

public interface IRemoteWorkRequest
{
    public string ApprovalStatusId { get; set; }
    public bool IsRWApproved { get; }
    public bool IsRWRejected { get; }
    public bool IsRWWaiting { get; }
    public string ErrorTemp { get; set; }
    public bool IsErrorTemp { get; }
}
