/*
 * Base for observable remote-work request items. An approval status string drives three derived
 * status flags, and a temporary error message drives an error flag. Each change raises change
 * notifications for the affected properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GarreRex.API.DataModels.Requests.App.Interfaces;

namespace GarreRex.APP.DataModels.Requests;

public abstract class ARequestItem : ObservableObject, IRemoteWorkRequest
{
    private string _approvalStatusId = string.Empty;
    private string _errorTemp = string.Empty;


    public string ApprovalStatusId
    {
        get => _approvalStatusId;
        set
        {
            if (value != _approvalStatusId)
            {
                _approvalStatusId = value;

                // The three flags are computed from the status and have no setters. Each must be
                // notified here, or bindings keep stale values.
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsRWApproved));
                OnPropertyChanged(nameof(IsRWRejected));
                OnPropertyChanged(nameof(IsRWWaiting));
            }
        }
    }

    public bool IsRWApproved => ApprovalStatusId == "APPROVAL_STATUS_TYPE_APPROVED";
    public bool IsRWRejected => ApprovalStatusId == "APPROVAL_STATUS_TYPE_REJECTED";
    public bool IsRWWaiting => ApprovalStatusId == "APPROVAL_STATUS_TYPE_WAITING";

    
    public string ErrorTemp
    {
        get => _errorTemp;

        set
        {
            if (_errorTemp != value)
            {
                _errorTemp = value;

                // The notifications run on a background task that is not awaited. IsErrorTemp is
                // notified about 100 ms after ErrorTemp.
                Task.Run(() =>
                {
                    OnPropertyChanged(nameof(ErrorTemp));
                    Task.Delay(100).ContinueWith(task => OnPropertyChanged(nameof(IsErrorTemp)));
                });
            }
        }
    }

    public bool IsErrorTemp => !string.IsNullOrEmpty(ErrorTemp);
}
