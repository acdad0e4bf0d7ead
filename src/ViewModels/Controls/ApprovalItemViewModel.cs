/*
 * Wraps one remote-work request and the user it is for, so an approval list can bind to its
 * avatar, location, dates and status. The constructor gets three repositories from the service
 * container, builds the user and avatar, and looks up the remote location. If the location list is
 * not cached yet, it loads that list in the background. Selection and multiselect mode live in the
 * shared AppDataRepository, so Selected and the selector flags are recomputed from it on every
 * read, and RefreshItem raises their change notifications. Approve and Reject are exposed as
 * commands. The IConvertible implementation reports a string type code and converts the item to
 * its request Id.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services;
using GarreRex.APP.DataModels.Users;
using GarreRex.Pages;
using GarreRex.ViewModels.Pages;

namespace GarreRex.ViewModels.Controls;

public partial class ApprovalItemViewModel : ObservableObject, IConvertible
{
    private readonly AppDataRepository _appDataRepository;

    private readonly RemoteLocationRepository _remoteLocationRepository;
    private readonly UserAvatarRepository _userAvatarRepository;

    private readonly UserAppInfoItem _user;

    /// <summary>
    /// Read through the repository on each access, so it becomes non-null as soon as the shared
    /// load finishes.
    /// </summary>
    private RemoteTypeCollectionDto? _remoteLocations => _remoteLocationRepository.RemoteLocations;

    public string? Id => Request?.Id;

    public RemotesTWithUserInfo Request { get; set; }

    public AvatarViewModel Avatar { get; set; }

    public Color NameBackgroundColor => Avatar.NameBackgroundColor;
    public string NameInitials => Avatar.NameInitials;
    public bool HasProfilePicture => Avatar.HasProfilePicture;
    public ImageSource ImageSourcePropertyProfilePicture => Avatar.ImageSourcePropertyProfilePicture;

    public string Description => Request.Description;



    private RemoteTypeDto _remoteLocation = new();
    public string RemoteLocation => _remoteLocation.ToString();
    public string Location => Request.Location;
    public string Mail => _user.Mail;
    public string UserName => _user.DisplayName;

    /// <summary>
    /// Throws when the request has no start date; every approval flag below reads this property, so
    /// an item without DateFrom fails when bound.
    /// </summary>
    public DateTime StartDate => Request.DateFrom ?? throw new NullReferenceException("Location.DateFrom is null");
    public DateTime EndDate => Request.DateTo ?? throw new NullReferenceException("Location.DateTo is null");

    public string StartDateText => StartDate.ToString("dd. MMMM yyyy");

    /// <summary>
    /// The status is stored as the enum member name in ApprovalStatusId; Enum.Parse throws if that
    /// string is not a member name.
    /// </summary>
    public ApprovalStatusType ApprovalStatus
    {
        get => Enum.Parse<ApprovalStatusType>(Request.ApprovalStatusId);
        set
        {
            Request.ApprovalStatusId = value.ToString();
            OnPropertyChanged(nameof(ApprovalStatus));
        }
    }

    public bool IsHoRequest => true;

    public bool IsBookingRequest => false;

    public bool IsBusinessTrip => Request.BusinessTrip;

    /// <summary>
    /// Only requests that start after today can be approved; a request starting today is excluded.
    /// </summary>
    public bool CanMakeApprovalBySwipe => StartDate > DateTime.Today;

    public bool CanMakeApproval => StartDate > DateTime.Today && _appDataRepository.ApprovalMultiselect;

    public bool ShowEmptySelector => StartDate > DateTime.Today && _appDataRepository.ApprovalMultiselect && !Selected;

    public bool ShowCheckedSelector => StartDate > DateTime.Today && _appDataRepository.ApprovalMultiselect && Selected;
    /// <summary>
    /// Compares Ids against the shared selection list, so a different instance with the same Id
    /// counts as selected; Cast throws if the list holds any other type.
    /// </summary>
    public bool Selected => _appDataRepository.ApprovalSelectedRequests.Cast<ApprovalItemViewModel>().Any(r => r.Id == Id);


    public ApprovalItemViewModel(RemotesTWithUserInfo req)
    {
        _appDataRepository = MauiProgram.GetService<AppDataRepository>();
        _userAvatarRepository = MauiProgram.GetService<UserAvatarRepository>();
        _remoteLocationRepository = MauiProgram.GetService<RemoteLocationRepository>();

        Request = req;

        // When locations are not cached, they load on a background thread, which then replaces the
        // fallback location and raises RemoteLocation's change. Meanwhile the assignment below
        // sets that fallback right away.
        if (_remoteLocations == null)
        {
            Task.Run(async () =>
            {
                await _remoteLocationRepository.LoadRemotesLocations();
                _remoteLocation = GetRemoteLocation();
                OnPropertyChanged(nameof(RemoteLocation));
            });
        }

        _remoteLocation = GetRemoteLocation();
        _user = new UserAppInfoItem(req.RequestedForUserInfo.DisplayName, req.RequestedForUserInfo.Mail);
        _user.UserId = req.RequestedForUserId;
        Avatar = _userAvatarRepository.GetAvatar(_user);
    }

    /// <summary>
    /// Looks up the cached location whose ValueExpr equals the request's Location. With no cache or
    /// no match, it returns a new DTO that carries only that Location value.
    /// </summary>
    public RemoteTypeDto GetRemoteLocation()
    {
        if (_remoteLocations != null)
        {
             var remoteLocation = _remoteLocations.Result.Find(x => x.ValueExpr == Request.Location);
             if (remoteLocation != null)
                return remoteLocation;
        }

        return new RemoteTypeDto() { ValueExpr = Request.Location };
    }



    [RelayCommand]
    public async Task Approve()
    {
       // Raises ApprovalStatus afterwards so the bound status updates, then refreshes the
       // repository's filter.
       await _appDataRepository.ApproveSingleRequest(true, Request);
       OnPropertyChanged(nameof(ApprovalStatus));
       _appDataRepository.RefreshFilter();
    }

    [RelayCommand]
    public async Task Reject()
    {
        var requests = new List<RemotesTWithUserInfo>() { Request };
        // Navigation must finish first, so that CurrentPage is the reject page whose view model
        // receives the list.
        await AppShell.Current.GoToAsync(nameof(RejectPage));

        ((AppShell.Current.CurrentPage.BindingContext) as RejectViewModel).Requests = requests;
        OnPropertyChanged(nameof(ApprovalStatus));
    }

    /// <summary>
    /// Raises change notifications for the derived properties that depend on the date, multiselect
    /// mode, status or shared selection, since none of them notify on their own.
    /// </summary>
    internal void RefreshItem()
    {
        OnPropertyChanged(nameof(CanMakeApproval));
        OnPropertyChanged(nameof(CanMakeApprovalBySwipe));
        OnPropertyChanged(nameof(ApprovalStatus));

        OnPropertyChanged(nameof(Selected));
        OnPropertyChanged(nameof(ShowEmptySelector));
        OnPropertyChanged(nameof(ShowCheckedSelector));
    }

    /// <summary>
    /// Reports String because the only meaningful conversion is the Id returned by ToString.
    /// </summary>
    public TypeCode GetTypeCode()
    {
        return TypeCode.String;
    }

    public bool ToBoolean(IFormatProvider provider)
    {
        return false;
    }

    public byte ToByte(IFormatProvider provider)
    {
        return 0;
    }

    public char ToChar(IFormatProvider provider)
    {
        return '\0';
    }

    public DateTime ToDateTime(IFormatProvider provider)
    {
        return DateTime.MinValue;
    }

    public decimal ToDecimal(IFormatProvider provider)
    {
        return Decimal.MinValue;
    }

    public double ToDouble(IFormatProvider provider)
    {
        return Double.MinValue;
    }

    public short ToInt16(IFormatProvider provider)
    {
        return Int16.MinValue;
    }

    public int ToInt32(IFormatProvider provider)
    {
        return Int32.MinValue;
    }

    public long ToInt64(IFormatProvider provider)
    {
        return Int64.MinValue;
    }

    public sbyte ToSByte(IFormatProvider provider)
    {
        return SByte.MinValue;
    }

    public float ToSingle(IFormatProvider provider)
    {
        return Single.MinValue;
    }

    /// <summary>
    /// Converts the item to its request Id, which is null when Request is null.
    /// </summary>
    public string ToString(IFormatProvider provider)
    {
        return Id;
    }

    public object ToType(Type conversionType, IFormatProvider provider)
    {
        throw new InvalidCastException();
    }

    public UInt16 ToUInt16(IFormatProvider provider)
    {
        throw new InvalidCastException();
    }

    public UInt32 ToUInt32(IFormatProvider provider)
    {
        throw new InvalidCastException();
    }

    public UInt64 ToUInt64(IFormatProvider provider)
    {
        throw new InvalidCastException();
    }
}
