/*
 * Serves as a shared bindable view model that combines the approval list, login state, the user's
 * bookings for the coming days and user info, all loaded through injected services. Reading
 * ApprovalRequests or RequestItems for the first time returns an empty list and starts a
 * background load, and later reads see the loaded data. Approval items are kept unfiltered in one
 * field, and every read of ApprovalRequests passes them through the status filter, the name filter
 * and the ordering. Bookings are fetched per day and turned into request items with their
 * addresses and remote locations. The constructor subscribes to auth and user-info change events
 * so their bindings are re-raised here.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Extensions;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.DataModels.Requests.App;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.DomainObjects;
using GarreRex.APP.DataModels.Requests;
using GarreRex.APP.DataModels.Users;
using GarreRex.Extentions;
using GarreRex.Pages;
using GarreRex.Pages.AdHoc;
using GarreRex.Pages.ColleaguesLocation;
using GarreRex.Settings;
using GarreRex.Utils;
using GarreRex.ViewModels.Controls;
using GarreRex.ViewModels.Pages;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using DomainRequests = GarreRex.API.DataModels.Requests;
using Localization = GarreRex.Resources.localization;
using DomainPlace = GarreRex.API.DataModels.Places;
using GarreRex.API.Services.Model;
using GarreRex.API.DataModels.Settings;

namespace GarreRex.API.Services;

// All the code in this file is included in all platforms.
public partial class AppDataRepository : ObservableObject
{
    #region VMProperties

    /// <summary>
    /// Callback set from outside to clear the page's approval state. UpdateViewMultiselection calls
    /// it only when it is set, and ApproveRequests calls it after the service accepts an approval.
    /// </summary>
    public Action CleanApprovalActivity { get; set; }

    /// <summary>
    /// Forwards the approval service's loading flag, so the value seen here is whatever the service
    /// holds. The setter raises a change only when the value actually differs.
    /// </summary>
    public bool ApprovalsAreLoading
    {
        get => _approvalService.RequestsAreLoading;
        set
        {
            if (_approvalService.RequestsAreLoading != value)
            {
                _approvalService.RequestsAreLoading = value;
                OnPropertyChanged(nameof(ApprovalsAreLoading));
            }
        }
    }

    [ObservableProperty] public bool approvalMultiselect; // the UI of multiselect is only dependent on this flag
    /// <summary>
    /// Backing list of the items picked in multiselect mode. It is replaced as a whole through
    /// SetApprovalSelectedRequests rather than edited in place, which lets that method detect a
    /// change by reference.
    /// </summary>
    private ObservableCollection<ApprovalItemViewModel> _approvalSelectedRequests = new();

    /// <summary>
    /// Sort direction for the date column: -1 is descending, 1 is ascending and 0 means no date
    /// sort. It starts at -1, so the latest start dates come first.
    /// </summary>
    [ObservableProperty] public int approvalDateOrder = -1;
    /// <summary>
    /// Records which sort button was pressed last. approvalResultOrder applies that key last, so it
    /// becomes the primary order.
    /// </summary>
    public bool approvalIsDateClickedLast = true;
    /// <summary>
    /// Sort direction for the name column, with the same -1/1/0 meaning as approvalDateOrder. It
    /// starts ascending.
    /// </summary>
    [ObservableProperty] public int approvalOrderByname = 1;
    [ObservableProperty] private ObservableCollection<ApprovalItemViewModel> approvalRequestsT = new();
    /// <summary>
    /// True while an approve call is running; ApproveRequests and ApproveSingleRequest set it
    /// around their service calls.
    /// </summary>
    [ObservableProperty] private bool approvalRequestIsProcessed = false;

    /// <summary>
    /// The list allows picking several rows only in multiselect mode; otherwise selection is
    /// switched off.
    /// </summary>
    public Microsoft.Maui.Controls.SelectionMode ApprovalSelectionMode
    {
        get
        {
            if (ApprovalMultiselect)
            {
                return Microsoft.Maui.Controls.SelectionMode.Multiple;
            }
            return Microsoft.Maui.Controls.SelectionMode.None;
        }
    }

    #region UI Props

    /// <summary>
    /// Exposes the selected items typed as object, the form a multi-selection binding works with;
    /// the typed form follows below.
    /// </summary>
    public ObservableCollection<object> ApprovalSelectedRequests
    {
        get =>
            _approvalSelectedRequests.ToObservableCollection<object>();
    }

    public ObservableCollection<ApprovalItemViewModel> ApprovalTypedSelectedRequests
    {
        get =>
            _approvalSelectedRequests.ToObservableCollection();
    }

    // set approval selected requests
    public void SetApprovalSelectedRequests(ObservableCollection<ApprovalItemViewModel> value)
    {
        // Compares references, so passing the same collection instance again does nothing, while
        // any new collection, even an empty one, counts as a change.
        if (_approvalSelectedRequests != value)
        {
            _approvalSelectedRequests = value;

            // set SelectedItem for All request
            ApprovalRequests.AsParallel().ForAll(r => r.RefreshItem());

            // HasSelectedAny reads the selection, so it has to be re-raised whenever the list is
            // swapped.
            OnPropertyChanged(nameof(HasSelectedAny));
        }
    }

    // reset approval selected requests
    public void ResetApprovalSelectedRequests()
    {
        // A fresh empty collection always differs by reference from the current one, so this call
        // always clears the selection and refreshes every visible item.
        SetApprovalSelectedRequests(new());
    }

    /// <summary>
    /// Reads through ApprovalSelectedRequests, so it is true as soon as the backing list holds one
    /// item.
    /// </summary>
    public bool HasSelectedAny => ApprovalSelectedRequests.Any();

    /// <summary>
    /// Null means the list was never requested; the first read of ApprovalRequests then starts a
    /// load, and after that only LoadApprovalRequests reloads it.
    /// </summary>
    private ObservableCollection<ApprovalItemViewModel>? _allRequests = null;
    public ObservableCollection<ApprovalItemViewModel> ApprovalRequests
    {
        get
        {
            // On the first read an empty collection is stored and returned at once while the load
            // runs in the background. Bindings see the real list when loadApproval raises
            // ApprovalRequests.
            if (_allRequests == null)
            {
                _allRequests = new();
                Task.Run(() => { LoadApprovalRequests(); });
                return _allRequests;
            }
            else
            {
                // Every later read rebuilds the view from the full list: status filter first, then
                // the name filter, then the ordering. A change to any filter therefore only needs
                // a property-changed for ApprovalRequests.
                return approvalResultOrder(
                    filterApprovalNames(
                        filterApprovalStatuses(_allRequests))).ToObservableCollection();
            }
        }
    }

    /// <summary>
    /// The currently chosen status option, which stays null until initStatusOptions picks the
    /// waiting entry.
    /// </summary>
    private StatusDo? _approvalStatusFilter;
    public StatusDo? ApprovalStatusFilter
    {
        get
        {
            // Reading the filter first makes sure the options exist, because the default filter is
            // one of those option objects.
            if (statusOptions.Count == 0)
                initStatusOptions();
            return _approvalStatusFilter;
        }
        set
        {
            if (_approvalStatusFilter != value)
            {
                // The field and both notifications are set inside a background task, so right
                // after the setter returns the getter can still report the previous filter.
                Task.Run(() =>
                {
                    _approvalStatusFilter = value;
                    OnPropertyChanged(nameof(ApprovalStatusFilter));
                    OnPropertyChanged(nameof(ApprovalRequests));
                });
            }
        }
    }

    // text of Order by Date button
    public string ApprovalDateOrderButtonText
    {
        get
        {
            // Only the values -1 and 1 get an arrow. The initial -1 shows "▼", one
            // ApprovalOrderByDate click makes it 1 and shows "▲", and 0 would show nothing.
            if (Math.Abs(ApprovalDateOrder) == 1)
            {
                return ApprovalDateOrder == -1 ? "▼" : "▲";
            }
            return "";
        }
    }

    // text of Order by Name button
    public string ApprovalNameOrderButtonText
    {
        get
        {
            // Same arrow rule as the date button, read from approvalOrderByname; its initial value
            // 1 shows "▲".
            if (Math.Abs(ApprovalOrderByname) == 1)
            {
                return ApprovalOrderByname == -1 ? "▼" : "▲";
            }
            return "";
        }
    }

    // text of Multiselect button
    public string ApprovalSelectionButtonText
    {
        get
        {
            // While multiselect is on, the button offers to cancel; otherwise it offers to start
            // selecting.
            if (ApprovalMultiselect)
            {
                return Localization.selectCancel;
            }
            return Localization.select;
        }
    }

    // Status options for filter
    private ObservableCollection<StatusDo> statusOptions = new();
    /// <summary>
    /// Filled on first read, so a bound picker always gets the four entries.
    /// </summary>
    public ObservableCollection<StatusDo> StatusOptions
    {
        get
        {
            if (statusOptions.Count == 0)
                initStatusOptions();
            return statusOptions;
        }
    }

    private void initStatusOptions()
    {
        // Guards against a second fill, because both getters and the auth handling call this
        // method.
        if (statusOptions.Count > 0) return;
        // Entries are added in the order they appear in StatusOptions: all, approved, rejected,
        // waiting.
        statusOptions.Add(new StatusDo
        {
            StatusName = Localization.ApproveFilterAll,
            StatusId = ApprovalFilterStatus.ALL
        });
        statusOptions.Add(new StatusDo
        {
            StatusName = Localization.ApproveFilterApprove,
            StatusId = ApprovalFilterStatus.APPROVED
        });
        statusOptions.Add(new StatusDo
        {
            StatusName = Localization.ApproveFilterRejected,
            StatusId = ApprovalFilterStatus.REJECTED
        });
        statusOptions.Add(new StatusDo
        {
            StatusName = Localization.ApproveFilterWait,
            StatusId = ApprovalFilterStatus.WAITING
        });
        // Waiting is the default filter. Assigning through the property goes through its
        // background-task setter, so the choice takes effect asynchronously.
        ApprovalStatusFilter = statusOptions.FirstOrDefault(r => r.StatusId == ApprovalFilterStatus.WAITING);
    }

    /// <summary>
    /// Name choices for the name filter. loadApproval fills it with the localized all-names entry
    /// at index 0, followed by the distinct names in sorted order.
    /// </summary>
    public ObservableCollection<string> ApprovalUserNames
    {
        get
        {
            return _approvalUserNames;
        }
        set
        {
            _approvalUserNames = value;
            OnPropertyChanged(nameof(ApprovalUserNames));
        }
    }
    private ObservableCollection<string> _approvalUserNames = new();
    private string _filterForApprovalUserName;
    /// <summary>
    /// The selected name; the first entry of ApprovalUserNames means no name filtering. A change
    /// re-raises ApprovalRequests so the list is rebuilt.
    /// </summary>
    public string FilterForApprovalUserName
    {
        get
        {
            return _filterForApprovalUserName;
        }
        set
        {
            if (_filterForApprovalUserName != value)
            {
                _filterForApprovalUserName = value;
                OnPropertyChanged(nameof(FilterForApprovalUserName));
                OnPropertyChanged(nameof(ApprovalRequests));
            }
        }
    }

    /// <summary>
    /// More than one entry means there is at least one real name besides the all-names entry at
    /// index 0.
    /// </summary>
    public bool IsEnabledApprovalUserNamesFilter => ApprovalUserNames.Count > 1;

    #endregion UI Props

    /// <summary>
    /// Re-raises the loading flag and the multiselect button text, so a page can have them read
    /// again even when no value changed.
    /// </summary>
    public void ForceNotifyApprovalPage()
    {
        OnPropertyChanged(nameof(ApprovalsAreLoading));
        OnPropertyChanged(nameof(ApprovalSelectionButtonText));
    }

    #region UI Commands

    /// <summary>
    /// Command wrapper around loadApproval; the ApprovalRequests getter also calls this method
    /// directly for the first load.
    /// </summary>
    [RelayCommand]
    public async Task LoadApprovalRequests()
    {
        await loadApproval();
    }

    [RelayCommand]
    public void ApprovalOrderByDate()
    {
        // Multiplying by -1 flips between 1 and -1. The backing field is written directly, so the
        // names listed below are raised explicitly instead of the generated ApprovalDateOrder
        // change.
        approvalDateOrder *= -1;
        // Marks date as the latest key, so approvalResultOrder sorts by date last and date becomes
        // the primary order.
        approvalIsDateClickedLast = true;
        OnPropertyChanged(nameof(ApprovalRequests));
        OnPropertyChanged(nameof(ApprovalDateOrderButtonText));
    }

    [RelayCommand]
    public void ApprovalOrderByName()
    {
        // Same flip for the name direction, and name becomes the latest key.
        approvalOrderByname *= -1;
        approvalIsDateClickedLast = false;
        OnPropertyChanged(nameof(ApprovalRequests));
        OnPropertyChanged(nameof(ApprovalNameOrderButtonText));
    }

    [RelayCommand]
    public void ApprovalSwitchMultiselect()
    {
        // Leaving multiselect drops any selection, so it does not carry over the next time
        // multiselect is switched on.
        ApprovalMultiselect = !ApprovalMultiselect;

        // clear multiselect selection
        if (ApprovalMultiselect == false)
        {
            ResetApprovalSelectedRequests();
        }

        UpdateViewMultiselection();
    }

    [RelayCommand]
    public void ApprovaMultiSelectAll()
    {
        // Acts only in multiselect mode and works as a toggle: with anything selected it clears
        // the selection, and with nothing selected it selects everything currently visible.
        if (ApprovalMultiselect)
        {
            if (_approvalSelectedRequests.Any())
            {
                ResetApprovalSelectedRequests();
                UpdateViewMultiselection();
                return;
            }
            // ApprovalRequests returns the filtered and ordered view, so requests hidden by the
            // status or name filter are not selected.
            SetApprovalSelectedRequests(ApprovalRequests.ToObservableCollection());
        }
    }

    public void UpdateViewMultiselection()
    {
        // Lets the page drop its own selection state before the items redraw.
        if (CleanApprovalActivity != null)
        {
            CleanApprovalActivity();
        }
        ApprovalRequests.AsParallel().ForAll(r => r.RefreshItem());

        OnPropertyChanged(nameof(ApprovalSelectionButtonText));
        OnPropertyChanged(nameof(ApprovalMultiselect));
        OnPropertyChanged(nameof(ApprovalSelectionMode));
        // Raised last, so subscribers redraw after all the notifications above.
        ForceInvalidateUI.Invoke();
    }

    [RelayCommand]
    public async Task ApproveRequests()
    {
        // The flag stays true for the whole service call and is cleared only after the list has
        // been filtered again.
        ApprovalRequestIsProcessed = true;
        // Only the Id of each selected request is sent to the service.
        var res = _approvalSelectedRequests.Select(x => x.Request);
        // use generic service
        List<DomainRequests.T.RequestSimpleInputDto> arg = new();
        foreach (var x in res)
        {
            arg.Add(new DomainRequests.T.RequestSimpleInputDto
            {
                Id = x.Id,
            });
        }
        // Goes through ApproveOrRejectRequests_T, so the local items are marked approved before
        // the list is filtered again.
        bool result = await ApproveOrRejectRequests_T(true, arg.ToArray());
        if (result == true)
        {
            CleanApprovalActivity();
        }
        // Running the filters again lets approved items drop out of a view that is filtered to
        // waiting requests.
        RefreshFilter();

        ApprovalRequestIsProcessed = false;
        OnPropertyChanged(nameof(ApprovalMultiselect));
        OnPropertyChanged(nameof(HasSelectedAny));
    }

    [RelayCommand]
    public async Task RejectRequests()
    {
        var arg = _approvalSelectedRequests.Select(x => x.Request).ToList();
        // Navigation has to finish first, because only then is the current page the reject page
        // whose view model receives the requests.
        await AppShell.Current.GoToAsync(nameof(RejectPage));
        (AppShell.Current.CurrentPage.BindingContext as RejectViewModel).Requests = arg;

        OnPropertyChanged(nameof(HasSelectedAny));
    }

    #region Approve
    private async Task loadApproval()
    {
        // A load first tries to log in when the user is not signed in.
        if (!IsLoggedIn)
        {
            await Login();
        }
        List<RemotesTWithUserInfo>? res = null;

        OnPropertyChanged(nameof(ApprovalsAreLoading));

        // Starts empty, so a failure below still leaves an empty but usable list.
        var requests = new ObservableCollection<ApprovalItemViewModel>();
        try
        {
            // The flag is set on the service and the property re-raised, so bound loading
            // indicators turn on before the call.
            _approvalService.RequestsAreLoading = true;
            OnPropertyChanged(nameof(ApprovalsAreLoading));

            res = await _approvalService.LoadApprovalOdataAsync();

            if (res != null)
            {
                // Requests starting before today are dropped. One with DateFrom yesterday at 09:00
                // is left out, while one starting today at 00:00 or later is kept.
                requests = new ObservableCollection<ApprovalItemViewModel>(res.Where(r => r.DateFrom >= DateTime.Today)
                                    .Select(data => new ApprovalItemViewModel(data)).ToList());
            }
        }
        catch (Exception exception)
        {
            _loggingRepo.LogError("Error by loading approvals", exception);
            await MessagePopup.ShowOkMessage(Localization.unexpectedError, exception.Message);
        }

        // If the service call throws or returns null, _allRequests becomes an empty collection.
        _allRequests = requests;
        OnPropertyChanged(nameof(ApprovalRequests));
        // Names are sorted and then de-duplicated, and the all-names entry is put at index 0,
        // which filterApprovalNames treats as no filter.
        var userNames = requests.OrderBy(r => r.UserName).Select(r => r.UserName).Distinct().ToList();
        userNames.Insert(0, Localization.allNames);
        ApprovalUserNames = userNames.ToObservableCollection();
        // A name chosen earlier is kept across reloads; only an unset filter defaults to the
        // all-names entry.
        if (FilterForApprovalUserName == null && ApprovalUserNames != null && ApprovalUserNames.Count > 0)
        {
            FilterForApprovalUserName = ApprovalUserNames[0];
        }

        // Re-raised so the loading indicator reads the service flag again after the load.
        OnPropertyChanged(nameof(ApprovalsAreLoading));
        OnPropertyChanged(nameof(IsEnabledApprovalUserNamesFilter));
    }

    private IEnumerable<ApprovalItemViewModel> filterApprovalNames(IEnumerable<ApprovalItemViewModel> requests)
    {
        // A null, empty or all-names value returns the input unchanged; any other value keeps only
        // requests whose user name matches it exactly.
        if (!string.IsNullOrEmpty(FilterForApprovalUserName) && FilterForApprovalUserName != ApprovalUserNames.FirstOrDefault())
        {
            return requests.Where(r => r.UserName == FilterForApprovalUserName).ToObservableCollection();
        }
        return requests;
    }

    private IEnumerable<ApprovalItemViewModel> filterApprovalStatuses(IEnumerable<ApprovalItemViewModel> requests)
    {
        // A null filter, and the all option through the default branch, return everything; each
        // other option maps to one approval status type.
        if (ApprovalStatusFilter != null)
        {
            switch (ApprovalStatusFilter.StatusId)
            {
                case ApprovalFilterStatus.WAITING:
                    return requests.Where(r => r.ApprovalStatus == ApprovalStatusType.APPROVAL_STATUS_TYPE_WAITING);
                case ApprovalFilterStatus.APPROVED:
                    return requests.Where(r => r.ApprovalStatus == ApprovalStatusType.APPROVAL_STATUS_TYPE_APPROVED);
                case ApprovalFilterStatus.REJECTED:
                    return requests.Where(r => r.ApprovalStatus == ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED);
                default:
                    return requests;
            }
        }
        return requests;
    }

    /// <summary>
    /// Applies both sort keys so that the key clicked last is applied last. LINQ's OrderBy is
    /// stable, so the earlier key survives as a tie-breaker. With date last, ApprovalDateOrder -1
    /// and name 1, items are sorted by name ascending and then by StartDate descending, so two
    /// requests with the same StartDate appear in name order.
    /// </summary>
    private IEnumerable<ApprovalItemViewModel> approvalResultOrder(IEnumerable<ApprovalItemViewModel> requests)
    {
        var ordered_requests = requests;

        // With both directions at 0, the input order is returned as it is.
        if (ApprovalOrderByname != 0 || ApprovalDateOrder != 0)
        {
            if (approvalIsDateClickedLast)
            {
                if (ApprovalOrderByname != 0)
                {
                    switch (ApprovalOrderByname)
                    {
                        case -1:
                            ordered_requests = ordered_requests.OrderByDescending(r => r.UserName);
                            break;

                        case 1:
                            ordered_requests = ordered_requests.OrderBy(r => r.UserName);
                            break;
                    }
                }

                if (ApprovalDateOrder != 0)
                {
                    switch (ApprovalDateOrder)
                    {
                        case -1:
                            ordered_requests = ordered_requests.OrderByDescending(r => r.StartDate);
                            break;

                        case 1:
                            ordered_requests = ordered_requests.OrderBy(r => r.StartDate);
                            break;
                    }
                }
            }
            else
            {
                // Name was clicked last here: date is sorted first and name last, so names are
                // primary and dates only break ties.
                if (ApprovalDateOrder != 0)
                {
                    switch (ApprovalDateOrder)
                    {
                        case -1:
                            ordered_requests = ordered_requests.OrderByDescending(r => r.StartDate);
                            break;

                        case 1:
                            ordered_requests = ordered_requests.OrderBy(r => r.StartDate);
                            break;
                    }
                }

                if (ApprovalOrderByname != 0)
                {
                    switch (ApprovalOrderByname)
                    {
                        case -1:
                            ordered_requests = ordered_requests.OrderByDescending(r => r.UserName);
                            break;

                        case 1:
                            ordered_requests = ordered_requests.OrderBy(r => r.UserName);
                            break;
                    }
                }
            }
        }
        return ordered_requests;
    }

    /// <summary>
    /// Single-item approve or reject, with the processing flag set around the call.
    /// </summary>
    public async Task ApproveSingleRequest(bool approve, RemotesTWithUserInfo req)
    {
        ApprovalRequestIsProcessed = true;
        await ApproveOrRejectRequest_T(approve, req);
        ApprovalRequestIsProcessed = false;
    }

    public async Task<bool> ApproveOrRejectRequests_T(bool approve, DomainRequests.T.RequestSimpleInputDto[] arg, string reason = "")
    {
        var result = await _approvalService.ApproveOrRejectRequest_T(approve, arg);
        // The local status changes only when the service accepted the call.
        if (result) update(arg, approve);
        return result;
    }

    /// <summary>
    /// Wraps one request's Id in a one-element array, so single and bulk actions use the same
    /// service call and local update.
    /// </summary>
    public async Task<bool> ApproveOrRejectRequest_T(bool approve, DomainRequests.T.RemotesTWithUserInfo req)
    {
        DomainRequests.T.RequestSimpleInputDto[] requests = new[] { new DomainRequests.T.RequestSimpleInputDto() { Id = req.Id } };
        var result = await _approvalService.ApproveOrRejectRequest_T(approve, requests);
        // As in the bulk path, the local status changes only when the service returns true.
        if (result) update(requests, approve);
        return result;
    }

    private void update(DomainRequests.T.RequestSimpleInputDto[] req, bool status)
    {
        if (req != null)
        {
            // true maps to approved and false to rejected.
            ApprovalStatusType statusType = status ? ApprovalStatusType.APPROVAL_STATUS_TYPE_APPROVED : ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED;
            foreach (var r in req)
            {
                // Looks up in ApprovalRequests, which is the filtered view rebuilt on each read,
                // so a request hidden by the current filters is not found and is skipped.
                var found = ApprovalRequests.AsQueryable().FirstOrDefault(x => x.Id == r.Id);
                if (found != null)
                {
                    found.ApprovalStatus = statusType;
                }
            }
        }
    }
    #endregion Approve

    /// <summary>
    /// Call RefreshAllItems for all ApprovalRequests
    /// </summary>
    internal void RefreshApprovalAllItems()
    {
        // The refresh runs on a started task, so the method returns before the items are
        // refreshed.
        void action()
        {
            ApprovalRequests.AsParallel().ForAll(r => r.RefreshItem());
        }
        new Task(action).Start();
    }

    /// <summary>
    /// invoking property changed on all approval items
    /// used mainly when page is loaded to update all fields
    /// </summary>
    internal void RefreshApprovalRequests()
    {
        // Same pattern: the notification is raised from a background task, and the method returns
        // at once.
        void action()
        {
            OnPropertyChanged(nameof(ApprovalRequests));
        }
        new Task(action).Start();
    }

    public void RefreshFilter()
    {
        // Raising ApprovalRequests makes bindings read the getter again, which applies the filters
        // and ordering to the full list again.
        OnPropertyChanged(nameof(ApprovalRequests));
    }

    #region Automatic Approve
    public async Task ApproveInPast()
    {
        // The service count is checked first, so nothing else runs when there are no waiting
        // requests in the past.
        var count = await _approvalService.CountOfWaitingInPast();
        if (count <= 0) return;

        // If the settings have not been loaded yet, they are loaded here first; a failed load
        // leaves them null and nothing is approved.
        if (_globalUserSettings == null)
            await LoadGlobalUserSettings();
        // Automatic approval runs only when the setting is exactly true; missing settings and
        // false both stop here.
        if (_globalUserSettings?.ApproveInPast != true) return;

        bool res = await _approvalService.ApprovedInPast();

        if (res)
        {
            // The message uses the count fetched before the call, so a count of 3 shows "3 "
            // followed by the localized text.
            await MessagePopup.ShowOkMessage("", $"{count} {Localization.recsInPastWasApproved}");
        }
    }
    #endregion automatic approve
    #endregion UI Commands
    #endregion VMProperties

    #region MethodsForPages

    private readonly FirebaseService _firebaseService;
    private readonly AddressesRepository _addressesRepository;
    private readonly RemoteLocationRepository _remoteLocationRepository;
    private readonly UserInfoRepository _userInfoRepository;
    private readonly UserAvatarRepository _userAvatarRepository;

    /// <summary>
    /// Stores the services and then hooks the user-info and auth events. initAuthHandling runs last
    /// because, when the user is already logged in, it starts loading bookings right away.
    /// </summary>
    public AppDataRepository(IConfiguration configuration,
                            IAuthenticationService authService,
                            IBookingService bookingService,
                            IPlaceService placeService,
                            IApprovalService approvalService,
                            ICheckinService checkinService,
                            FirebaseService firebaseService,
                            IGlobalUserSettingsService globalUserSettingsService,
                            AddressesRepository addressesRepository,
                            LoggingRepository loggingRepository,
                            RemoteLocationRepository remoteLocationRepository,
                            UserInfoRepository userInfoRepository,
                            UserAvatarRepository userAvatarRepository
    )
    {
        _authService = authService;
        _userInfoRepository = userInfoRepository;
        _bookingService = bookingService;
        _placeService = placeService;
        _approvalService = approvalService;
        _checkinService = checkinService;
        _firebaseService = firebaseService;
        _globalUserSettingsService = globalUserSettingsService;
        _addressesRepository = addressesRepository;
        _configuration = configuration;
        _loggingRepo = loggingRepository;
        _remoteLocationRepository = remoteLocationRepository;
        _userAvatarRepository = userAvatarRepository;

        registerUserInfoRepositoryPropertyChanged();
        initAuthHandling();
    }
    #endregion Methods_For_Pages


    #region AddressesRepo
    public AddressesRepository AddressesRepository => _addressesRepository;
    #endregion

    #region UI Props

    public DateTime CurrentDayDate => DateTime.Today;
    /// <summary>
    /// GetRequiredSection throws when the BookingAPI section is missing, and the settings are bound
    /// again on every read.
    /// </summary>
    public string Api => _configuration.GetRequiredSection("BookingAPI").Get<BookingApiSettings>().BaseUri;

    private GlobalSettingOutputDto _globalUserSettings;
    /// <summary>
    /// The first read returns null and starts a background load. The field fills later, and this
    /// getter raises no change when it does.
    /// </summary>
    public GlobalSettingOutputDto GlobalUserSettings
    {
        get
        {
            if (_globalUserSettings == null)
            {
                Task.Run(async () => await LoadGlobalUserSettings());
            }
            return _globalUserSettings;
        }
    }

    public string Version
    {
        get
        {
            // Combines the app version with the build date attribute of the executing assembly,
            // giving "build <version> (<date>)".
            string ver = AppInfo.Version.ToString();
            BuildDateTimeAttribute? attribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(BuildDateTimeAttribute)) as BuildDateTimeAttribute;
            return $"build {ver} ({attribute.Date})";
        }
    }

    public string AppName => AppInfo.Current.Name;

    public string UserName => _authService.UserName;
    public bool IsLoggedIn => _authService.IsLoggedIn;
    public bool IsLoginVisible => !IsLoggedIn;
    public bool IsLogoutVisible => IsLoggedIn;

    #endregion UI Props

    #region UI Commands
    /// <summary>
    /// Replaces the cached settings with whatever the service returns; ApproveInPast, the
    /// GlobalUserSettings getter and Login use it.
    /// </summary>
    private async Task LoadGlobalUserSettings()
    {
        _globalUserSettings = await _globalUserSettingsService.LoadGlobalUserSettings();
    }

    private void initAuthHandling()
    {
        // Only the concrete AuthenticationService is subscribed, so other IAuthenticationService
        // implementations do not drive the login-related notifications.
        if (_authService is AuthenticationService s)
        {
            s.PropertyChanged += Auth_PropertyChanged;
        }

        // A user who is already signed in at construction gets the status options and bookings
        // right away, as a later sign-in would through Auth_PropertyChanged.
        if (_authService.IsLoggedIn)
        {
            initStatusOptions();
            Task.Run(LoadRequestsForWhereISit_refactor);
        }
    }

    private readonly IAuthenticationService _authService;
    private readonly IBookingService _bookingService;
    private readonly IPlaceService _placeService;
    private readonly IApprovalService _approvalService;
    private readonly IGlobalUserSettingsService _globalUserSettingsService;
    private readonly ICheckinService _checkinService;
    private readonly IConfiguration _configuration;
    private readonly LoggingRepository _loggingRepo;

    /// <summary>
    /// Number of days ahead that loadRequestsForPeriod_refactor loads.
    /// </summary>
    private int loadDays = 10; // 10 days

    private void Auth_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        OnPropertyChanged(nameof(IsLoggedIn));
        OnPropertyChanged(nameof(UserName));
        OnPropertyChanged(nameof(IsLoginVisible));
        OnPropertyChanged(nameof(IsLogoutVisible));
        OnPropertyChanged(nameof(IsUserLoggedIn));
        OnPropertyChanged(nameof(IsApprovalExecutable));

        // Reading this property is enough to make the user info repository load its data the first
        // time; a sign-in refreshes it below.
        _ = _userInfoRepository.UserInfo;

        // Every auth property change refreshes the bindings, but reloading the options,
        // bookings and user info happens only when IsLoggedIn changes and the user is now logged in.
        if (e.PropertyName == nameof(IsLoggedIn))
        {
            if (_authService.IsLoggedIn)
            {
                initStatusOptions();
                Task.Run(LoadRequestsForWhereISit_refactor);
                // The info of whoever was signed in before makes way for this user's.
                Task.Run(_userInfoRepository.RefreshUserInfo);
            }
        }
    }

    [RelayCommand]
    public async Task Login()
    {
        // A signed-out user goes through login, after which the Firebase service is started and
        // the settings reloaded. A signed-in user only gets the Firebase service started when it
        // is not active.
        if (!_authService.IsLoggedIn)
        {
            await _authService.Login();
            _firebaseService.Start();
            LoadGlobalUserSettings();
        }
        else
        {
            if (!_firebaseService.IsActive)
            {
                _firebaseService.Start();
            }
        }
    }

    [RelayCommand]
    public async Task Logout()
    {
        // Only signs out through the auth service. When that service raises its property change,
        // the bindings here update through Auth_PropertyChanged.
        await _authService.Logout();
    }

    public List<LoggingData> LoggingData
    {
        get => _loggingRepo.Data;
    }

    [RelayCommand]
    async Task OpenLogInfoPage()
    {
        // Raised before navigating, so the log page reads the current log data.
        OnPropertyChanged(nameof(LoggingData));
        await AppShell.Current.GoToAsync(nameof(LocalLoggingPage));
    }

    [RelayCommand]
    private async Task NavigateToWhereISitPage()
    {
        await Shell.Current.GoToAsync(nameof(WhereISitPage));
    }

    [RelayCommand]
    private async Task NavigateToColleaguesLocationPage()
    {
        await Shell.Current.GoToAsync(nameof(ColleaguesLocationPage));
    }

    [RelayCommand]
    private async Task NavigateToApprovalPage()
    {
        await Shell.Current.GoToAsync(nameof(ApprovalPage));
    }

    [RelayCommand]
    private async Task NavigateToUserInfoPage()
    {
        await Shell.Current.GoToAsync(nameof(UserInfoPage));
    }

    [RelayCommand]
    private async Task NavigateToCheckInPage()
    {
        await Shell.Current.GoToAsync(nameof(CheckinPage));
    }

    [RelayCommand]
    private async Task NavigateToAdHocPage()
    {
        await Shell.Current.GoToAsync(nameof(AdhocBookingPage));
    }

    /// <summary>
    /// Shared cache for RequestItems and RequestsForNow. Null means never loaded, and whichever
    /// getter is read first starts the load.
    /// </summary>
    private List<API.DataModels.Requests.App.Interfaces.IRequestItem> _requestItems = null;

    public List<IRequestItem> RequestsForNow
    {
        get
        {
            // The first read stores an empty list and starts the load in the background, so the
            // first result is always empty.
            if (_requestItems == null)
            {
                _requestItems = new List<IRequestItem>();
                Task.Run(async () =>
                {
                    await loadRequestsForPeriod_refactor();
                });
            }
            // Keeps bookings whose start falls today or tomorrow by calendar date, ordered by
            // start; a booking starting the day after tomorrow is left out.
            var firstDay = DateTime.Now.Date;
            var secondDay = DateTime.Now.Date.AddDays(1);
            return _requestItems.Where(r => r.DateFrom.Date == firstDay || r.DateFrom.Date == secondDay).OrderBy(r => r.DateFrom).ToList();
        }
    }

    /// <summary>
    /// Period of the last load, set by loadRequestsForPeriod_refactor.
    /// </summary>
    [ObservableProperty] private WhereISitInputDo whereISitInput;

    [ObservableProperty] private int requestPosition;

    public List<IRequestItem> RequestItems
    {
        get
        {
            if (_requestItems == null)
            {
                _requestItems = new List<IRequestItem>();
                Task.Run(async () =>
                {
                    await loadRequestsForPeriod_refactor();
                });
            }
            return _requestItems;
        }
    }

    /// <summary>
    /// Makes sure today's bookings are present: it reloads when nothing falls today or tomorrow,
    /// then picks the items that start today.
    /// </summary>
    public async Task<List<IRequestItem>> GetTodayRequest_new()
    {
        bool wasReloaded = false;
        List<IRequestItem>? req = null;

        // Reading RequestsForNow can itself start a background load when the cache was never
        // filled, ahead of the awaited reload here.
        if (RequestsForNow.Count() == 0)
        {
            await loadRequestsForPeriod_refactor();
            wasReloaded = true;
        }

        if (_requestItems != null)
        {
            req = _requestItems.Where(x => x.DateFrom.Date == DateTime.Today).ToList();
        }

        // req is null only when the cache is still null. The direct fetch then covers today from
        // 01:00 to 23:59:59, since to is today 00:00 plus one day minus one second.
        if (req == null && wasReloaded == false)
        {
            var from = DateTime.Today.AddHours(1);
            var to = DateTime.Today.AddDays(1).AddSeconds(-1);
            var todayRequests = await loadRequestsForPeriod_refactor(from, to);
            if (todayRequests == null)
            {
                return null;
            }
            return todayRequests;
        }
        return req;
    }

    /// <summary>
    /// Always reloads the whole period before picking today's items, unlike GetTodayRequest_new.
    /// </summary>
    public async Task<List<IRequestItem>> GetTodayRequest_refresh()
    {
        List<IRequestItem>? req = null;
        // create request for online load
        await loadRequestsForPeriod_refactor();

        if (_requestItems != null)
        {
            req = _requestItems.Where(x => x.DateFrom.Date == DateTime.Today).ToList();
        }
        return req;
    }

    private async Task loadRequestsForPeriod_refactor()
    {
        // Without a login nothing is loaded, and the cache keeps whatever it held before.
        if (!IsLoggedIn)
        {
            Console.WriteLine("loadRequestsForPeriod - user is not logged in");
            return;
        }
        // load from now to the end of the day loadDays ahead
        WhereISitInput = new WhereISitInputDo()
        {
            From = DateTime.Now,
            To = DateTime.Today.AddDays(loadDays + 1).AddSeconds(-1)
        };

        OnPropertyChanged(nameof(BookingsAreLoading));

        // Skips the load while the booking service reports one already running, so overlapping
        // calls do not stack.
        if (_bookingService.RequestsAreLoading == false)
        {
            // From and To were just set, so this check holds. With loadDays 10, To is today plus
            // 11 days minus one second, which is 23:59:59 on the tenth day after today.
            if (WhereISitInput.From != null && WhereISitInput.To != null)
            {
                OnPropertyChanged(nameof(BookingsAreLoading));

                // AreRequestsLoading is set to true before the fetch and cleared only after the
                // notifications below.
                AreRequestsLoading = true;
                _requestItems = await loadRequestsForPeriod_refactor(WhereISitInput.From.Value, WhereISitInput.To.Value);
                // The notifications run on a background task after the cache is replaced, so
                // bindings read RequestItems and RequestsForNow again.
                _ = Task.Run(() =>
                {
                    OnPropertyChanged(nameof(RequestItems));
                    OnPropertyChanged(nameof(BookingsAreLoading));
                    OnPropertyChanged(nameof(RequestsForNow));

                    AreRequestsLoading = false;
                });
            }
        }
    }

    private async Task<List<IRequestItem>> loadRequestsForPeriod_refactor(DateTime from, DateTime to)
    {
        // Returns an empty list instead of calling the service when the user is signed out.
        if (_authService.IsLoggedIn == false)
        {
            return new List<IRequestItem>();
        }

        var res = await _bookingService.LoadBookingAsync_T(from, to);
        if (res.Count == 0)
        {
            return new List<IRequestItem>();
        }
        // OrderBy is stable, so bookings with the same start keep the office, parking, remote
        // order that DtoToRequestItem builds.
        return (await DtoToRequestItem(res)).OrderBy(r => r.DateFrom).ToList();
    }

    /// <summary>
    /// Converts booking days into request items. One address lookup covers all place ids, and every
    /// item of a day shares one GroupingDay.
    /// </summary>
    private async Task<List<IRequestItem>> DtoToRequestItem(List<RequestLoadPropertiesDto> res)
    {
        List<IRequestItem> ret = new();

        // Place ids from office and parking bookings are collected and de-duplicated first, so all
        // addresses come from a single call.
        var officePlaceIds = res.SelectMany(x => x.OfficePlannings).Select(x => x.PlaceId).Distinct().ToList();
        var parkingPlaceIds = res.SelectMany(x => x.EmployeeParkings).Select(x => x.PlaceId).Distinct().ToList();
        // get addresses for requests
        var adrs = await this._addressesRepository.GetAddressesByPlaceId(officePlaceIds.Concat(parkingPlaceIds).ToArray());

        var remoteLocations = this._remoteLocationRepository.RemoteLocations;

        // Remote locations are loaded only when the repository has none yet, because the remote
        // rows below read them.
        if (remoteLocations == null)
        {
            await this._remoteLocationRepository.LoadRemotesLocations();
        }

        foreach (var day in res)
        {
            // The date text follows the current culture's day and month names, in the pattern "ddd
            // d.MMMM yyyy".
            var groupingDay = new DomainRequests.App.Interfaces.GroupingDay { DateText = day.Date.ToString("ddd d.MMMM yyyy"), DayType = day.ToRealDayType(), Date = day.Date.Date };

            // Counts the items built for this day; zero means the day had no office, parking or
            // remote booking.
            int i = 0;
            foreach (var office in day.OfficePlannings)
            {
                // Each item finds its address by PlaceId among the batch fetched above.
                var place = adrs.Find((x) => x.PlaceId == office.PlaceId);
                var s = new DomainRequests.App.RequestItem()
                {
                    Id = office.Id,
                    DateFrom = office.DateFrom.Value,
                    DateTo = office.DateTo.Value,
                    CheckInDate = office.CheckInDate,
                    GroupingDay = groupingDay,
                    InfoRow1 = place.ToInfoRow1(),
                    InfoRow2 = place.ToInfoRow2(),
                    IsBusinessTrip = office.BusinessTrip,
                    HeaderRow = office.ToItemHeaderRow(),
                    RequestType = RequestType.Office,
                    PlaceId = office.PlaceId
                };
                ret.Add(s);
                i += 1;
            }

            foreach (var park in day.EmployeeParkings)
            {
                var place = adrs.Find((x) => x.PlaceId == park.PlaceId);
                var rw = new DomainRequests.App.RequestItem()
                {
                    Id = park.Id,
                    DateFrom = park.DateFrom.Value,
                    DateTo = park.DateTo.Value,
                    GroupingDay = groupingDay,
                    InfoRow1 = place.ToInfoRow1(),
                    InfoRow2 = place.ToInfoRow2(),
                    IsBusinessTrip = false,
                    HeaderRow = park.ToItemHeaderWithPlate(),
                    LicencePlate = park.LicensePlate,
                    RequestType = RequestType.Parking,
                    PlaceId = park.PlaceId
                };
                ret.Add(rw);
                i += 1;
            }

            foreach (var remote in day.RemotesWorks)
            {
                var s = new DomainRequests.App.RequestItem()
                {
                    Id = remote.Id,
                    DateFrom = remote.DateFrom.Value,
                    DateTo = remote.DateTo.Value,
                    GroupingDay = groupingDay,
                    InfoRow1 = remote.ToRemoteRow1(this._remoteLocationRepository.RemoteLocations),
                    InfoRow2 = remote.ToRemoteRow2(),
                    IsBusinessTrip = remote.BusinessTrip,
                    HeaderRow = remote.ToItemHeaderRow(),
                    RequestType = RequestType.Remote,
                    ApprovalStatusId = remote.ApprovalStatusId
                };
                ret.Add(s);
                i += 1;
            }

            if (i == 0)
            {
                // A day with no bookings gets a single holiday entry, so it still shows under its
                // grouping day.
                var reqHoliday = day.ToHolidaysEvent<DomainRequests.App.RequestItem>(false);
                reqHoliday.GroupingDay = groupingDay;
                ret.Add(reqHoliday);
            }
        }
        return ret;
    }

    /// <summary>
    /// Checks in through the service, converts the returned day into items and returns the one
    /// whose start matches the request's start after IgnoreSmall is applied to both. Returns null
    /// when the service returns nothing.
    /// </summary>
    public async Task<IRequestItem> CheckIn_new(SimpleAdhocDto req)
    {
        var loadedReq = await _checkinService.CheckInT(req);

        if (loadedReq == null)
        {
            return null;
        }
        var reqItems = await DtoToRequestItem(new List<RequestLoadPropertiesDto> { loadedReq });
        return reqItems.Find(x => x.DateFrom.IgnoreSmall() == req.DateFrom.IgnoreSmall());
    }

    /// <summary>
    /// Same service call as CheckIn_new, but it returns the raw day DTO without converting it.
    /// </summary>
    public async Task<RequestLoadPropertiesDto> CheckInT(SimpleAdhocDto req)
    {
        return await _checkinService.CheckInT(req);
    }


    public async Task<bool> DeleteBooking(SimpleRequestDto req)
    {
        return await _bookingService.DeleteBookingAsync(req);
    }

    /// <summary>
    /// Command wrapper that reloads the booking period; the auth handling also runs it on sign-in.
    /// </summary>
    [RelayCommand]
    public async Task LoadRequestsForWhereISit_refactor()
    {
        await loadRequestsForPeriod_refactor();
    }

    [RelayCommand]
    public async Task RefreshRequestView()
    {
        // Only re-raises the two lists; nothing is reloaded.
        OnPropertyChanged(nameof(RequestItems));
        OnPropertyChanged(nameof(RequestsForNow));
    }

    #endregion Methods_For_Pages

    #region User_info
    public UserAppInfo UserInfo => _userInfoRepository.UserInfo;
    public bool UserInfoIsLoading => _userInfoRepository.UserInfoIsLoading;
    /// <summary>
    /// True only when the user is signed in and user info has been loaded.
    /// </summary>
    public bool IsUserLoggedIn => this.IsLoggedIn && _userInfoRepository.UserInfo is not null;

    /// <summary>
    /// IsUserLoggedIn is checked first, so CanApprove is reached only when user info exists.
    /// </summary>
    public bool IsApprovalExecutable
        => this.IsUserLoggedIn && this.UserInfo.User.CanApprove();

    /// <summary>
    /// forward property changed
    /// </summary>
    private void registerUserInfoRepositoryPropertyChanged()
    {
        // Repository events are matched by property name, and nameof yields the same names used
        // here, such as "UserInfo". Any other name is ignored.
        _userInfoRepository.PropertyChanged += (s, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(UserInfo):
                    OnPropertyChanged(nameof(this.UserInfo));
                    break;
                case nameof(UserInfoIsLoading):
                    OnPropertyChanged(nameof(this.UserInfoIsLoading));
                    break;
                case nameof(IsUserLoggedIn):
                    OnPropertyChanged(nameof(this.IsUserLoggedIn));
                    break;
                case nameof(IsApprovalExecutable):
                    OnPropertyChanged(nameof(this.IsApprovalExecutable));
                    break;
            }
        };
    }

    [RelayCommand]
    private async Task RefreshUserInfo()
    {
        await _userInfoRepository.RefreshUserInfo();
    }

    #endregion User_info

    /// <summary>
    /// The booking service's "loading" flag, so it is true while a load is running.
    /// </summary>
    public bool BookingsAreLoading => _bookingService.RequestsAreLoading;
    /// <summary>
    /// Raises a change on every set, even when the value stays the same.
    /// </summary>
    public bool AreRequestsLoading { get => _areRequestsLoading; set { _areRequestsLoading = value; OnPropertyChanged(nameof(AreRequestsLoading)); } }
    private bool _areRequestsLoading;
    /// <summary>
    /// Raised at the end of UpdateViewMultiselection so subscribers can redraw the approval list.
    /// </summary>
    public event Action ForceInvalidateUI;
}
