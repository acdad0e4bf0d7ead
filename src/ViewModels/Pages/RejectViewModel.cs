/*
 * Lets the user enter a reason and reject a set of requests in one call. The page sets Requests,
 * which rebuilds a count summary, and typing a Reason enables the reject action. SendReject sends
 * one entry per request to the shared repository, refreshes its filter and navigates back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.Services;
using GarreRex.APP.DataModels.Users;
using GarreRex.Utils;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.Resources;

namespace GarreRex.ViewModels.Pages
{
    public partial class RejectViewModel : ObservableObject
    {
        /// <summary>
        /// Shared repository that receives the batch and holds the approval activity and filter
        /// state.
        /// </summary>
        private readonly AppDataRepository _appDataRepository;

        /// <summary>
        /// Set to true before the repository call and back to false just before navigating back.
        /// </summary>
        [ObservableProperty] bool rejectProcessIsRunning;

        [ObservableProperty] List<RemotesTWithUserInfo> requests;

        /// <summary>
        /// Count text built in OnRequestsChanged, e.g. "3" followed by the two-to-four wording.
        /// </summary>
        [ObservableProperty] string summary;

        public RejectViewModel(AppDataRepository appDataRepo)
        {

            this._appDataRepository = appDataRepo;
        }

        private string _reason = String.Empty;

        /// <summary>
        /// Any change also raises IsRejectRequestEnabled, because that value is computed from
        /// Reason and has no field of its own.
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set
            {
                // Assigning an equal value raises no notifications.
                if (value != _reason)
                {
                    _reason = value;
                    OnPropertyChanged("Reason");
                    OnPropertyChanged("IsRejectRequestEnabled");
                }
            }
        }

        /// <summary>
        /// A null or empty reason keeps the reject action disabled.
        /// </summary>
        public Boolean IsRejectRequestEnabled { get { return !String.IsNullOrEmpty(Reason);} }

        /// <summary>
        /// Re-raises both notifications so a reused page shows the current values again.
        /// </summary>
        public void ReinitUI()
        {
            OnPropertyChanged("Reason");
            OnPropertyChanged("IsRejectRequestEnabled");
        }

        [RelayCommand]
        public async Task SendReject()
        {
            RejectProcessIsRunning = true;
            // One DTO per request, each carrying the same Reason as its comment.
            RequestSimpleInputDto[] reqData = new RequestSimpleInputDto[Requests.Count];
            for (int i = 0; i < Requests.Count; i++)
            {
                reqData[i] = new RequestSimpleInputDto
                {
                    Comment = this.Reason,
                    Id = Requests[i].Id
                };
            }
            bool result;
            result = await this._appDataRepository.ApproveOrRejectRequests_T(false, reqData, "");
            // Approval activity is cleared only when the call reports success; the filter refresh
            // and navigation happen either way.
            if (result) {
                _appDataRepository.CleanApprovalActivity();
            }

            this._appDataRepository.RefreshFilter();
            RejectProcessIsRunning = false;
            await AppShell.Current.GoToAsync("..");
        }

        [RelayCommand]
        public async Task CancelReject()
        {
            await AppShell.Current.GoToAsync("..");
        }

        partial void OnRequestsChanged(List<RemotesTWithUserInfo> value)
        {
            string remStr = String.Empty;
            // Wording depends on count: 1, 2 to 4, or anything else, including 0 and 5 or more.
            // E.g. 7 gives "7 " plus requestsMoreThan5.
            if (value.Count == 1)
            {
                remStr = localization.request;
            } else if (value.Count > 1 && value.Count < 5)
            {
                remStr = localization.requests2to4;
            }
            else
            {
                remStr = localization.requestsMoreThan5;
            }
            Summary = $"{value.Count} {remStr}";
        }
    }
}
