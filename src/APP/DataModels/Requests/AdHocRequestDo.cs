/*
 * Holds one editable ad hoc request (type, date range, place or remote details, check-in) and
 * turns each edit into change notifications and a state flag. Property setters that store a new
 * value raise OnPropertyChanged, call evaluateChange to move the state from None to Changed, and
 * call evaluateDateAction to rebuild HeaderRow. The date setters keep DateFrom no later than
 * DateTo by adjusting the other end. Requests are either built through CreateNew with the New
 * state or copied with Clone and Update, and observers of a request collection can subscribe to
 * the instance.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using GarreRex.API.DataModels.Places.App.Interfaces;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Extensions;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.Services.Helpers;
using GarreRex.Extentions;

namespace GarreRex.APP.DataModels.Requests;

public partial class AdHocRequestDo : ARequestItem, IRequestItem, IRemoteWorkRequest, ICloneable, IObservable<ObservableCollection<AdHocRequestDo>>
{
    #region Private Attributes
    /// <summary>
    /// Subscribers registered through Subscribe; the finalizer empties this list.
    /// </summary>
    private readonly List<IObserver<ObservableCollection<AdHocRequestDo>>> _observers = new();
    private DateTime _dateFrom;
    private DateTime _dateTo;
    private DateTime? _checkInDate;
    private bool _isWholeDayRequest;
    private string _infoRow2 = string.Empty;
    private string _licencePlate = string.Empty;
    private string _remotePlaceCode = string.Empty;
    private bool _isBusinessTrip;
    private AdHocRequestState _state;
    #endregion

    #region Public Properties
    public string Id { get; set; }
    public IGroupingDay GroupingDay { get; set; }
    public RequestType RequestType { get; set; }
    public DateTime DateFrom
    {
        get => _dateFrom;
        set
        {
            if (_dateFrom != value)
            {
                _dateFrom = value;
                OnPropertyChanged();
                evaluateChange();
                evaluateDateAction();
                // This runs after HeaderRow is rebuilt, so moving DateFrom past DateTo re-enters
                // the DateTo setter, which rebuilds the header again.
                validateDateFrom();
            }
        }
    }
    private void validateDateFrom()
    {
        // Example: DateFrom set to 10:00 while DateTo is 09:00 makes DateTo 10:00; validateDateTo
        // then sees equal values and stops.
        if (DateTo < DateFrom)
            DateTo = DateFrom;
    }
    public DateTime DateTo
    {
        get => _dateTo;
        set
        {
            if (_dateTo != value)
            {
                _dateTo = value;
                OnPropertyChanged();
                evaluateChange();
                evaluateDateAction();
                validateDateTo();
            }
        }
    }
    private void validateDateTo()
    {
        // Mirror of validateDateFrom: pulling DateFrom back to DateTo makes them equal, so the
        // recursion ends after one step.
        if (DateTo < DateFrom)
            DateFrom = DateTo;
    }
    public DateTime? CheckInDate
    {
        get => _checkInDate;
        set
        {
            if (value != _checkInDate)
            {
                _checkInDate = value;
                OnPropertyChanged();
                // WasDoneCheckIn has no setter, so its notification must be raised here.
                OnPropertyChanged(nameof(WasDoneCheckIn));
            }
        }
    }
    public bool WasDoneCheckIn => CheckInDate != null;

    public bool IsWholeDayRequest
    {
        get => _isWholeDayRequest;
        set
        {
            if (_isWholeDayRequest != value)
            {
                _isWholeDayRequest = value;
                OnPropertyChanged();
                // The interval is rebuilt from DateFrom whether the flag turns on or off, and the
                // two date setters then mark the change and rebuild the header themselves.
                var dates = DateTimeHelper.GetWholeDayDateInterval(DateFrom);
                DateFrom = dates.Item1;
                DateTo = dates.Item2;
            }
        }
    }
    public string HeaderRow { get; set; }
    public string InfoRow1 { get; set; }
    public string InfoRow2
    {
        get => _infoRow2;
        set
        {
            if (_infoRow2 != value)
            {
                _infoRow2 = value;
                OnPropertyChanged();
                // Only remote requests count an InfoRow2 edit as a change.
                if (RequestType == RequestType.Remote)
                    evaluateChange();
            }
        }
    }
    public string LicencePlate
    {
        get => _licencePlate;
        set
        {
            if (_licencePlate != value)
            {
                _licencePlate = value;
                OnPropertyChanged();
                evaluateChange();
                evaluateDateAction();
            }
        }
    }
    public bool IsBusinessTrip
    {
        get => _isBusinessTrip;
        set
        {
            if (_isBusinessTrip != value)
            {
                _isBusinessTrip = value;
                OnPropertyChanged();
                evaluateChange();
                evaluateDateAction();
            }
        }
    }
    public string PlaceId { get; set; }
    public bool IsHolidays { get; set; }
    public bool IsStateHoliday { get; set; }
    public AdHocRequestState State
    {
        get => _state;
        set
        {
            // Once the state is New, every assignment is ignored, so a New request keeps that
            // state until ResetState writes the field directly.
            if (_state != value && _state != AdHocRequestState.New)
            {
                _state = value;
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// Writes the field without notification and bypasses the New lock in the setter.
    /// </summary>
    public void ResetState() => _state = AdHocRequestState.None;
    public string RemotePlaceCode
    {
        get => _remotePlaceCode;
        set
        {
            if (_remotePlaceCode != value)
            {
                _remotePlaceCode = value;
                OnPropertyChanged();
                // InfoRow1 is derived from the code and RemotePlaces, so the two stay in step only
                // through this setter; the string constructor sets the field directly and skips
                // it.
                InfoRow1 = _remotePlaceCode.ToRemotePlaceText(RemotePlaces);
                OnPropertyChanged(nameof(InfoRow1));
                evaluateChange();
            }
        }
    }
    public List<RemoteTypeDto> RemotePlaces { get; internal set; }
    #endregion

    #region Constructor <-> Destructor
    public AdHocRequestDo()
    { }
    public AdHocRequestDo(string placeCode) => _remotePlaceCode = placeCode;
    ~AdHocRequestDo() => _observers.Clear();
    #endregion

    #region Private Methods
    private void evaluateChange()
    {
        // Only None becomes Changed; New and other states stay as they are.
        if (State == AdHocRequestState.None)
            State = AdHocRequestState.Changed;
    }
    private void evaluateDateAction()
    {
        HeaderRow = this.ToHeaderRow();
        OnPropertyChanged(nameof(HeaderRow));
    }
    #endregion

    #region Public Methods
    public void UpdatePlace(IPlace place)
    {
        if (place is null)
            return;
        PlaceId = place.PlaceId;
        InfoRow1 = place.ToInfoRow1();
        // The InfoRow2 setter already notifies, and it marks a change only for remote requests;
        // the unconditional evaluateChange below covers all types.
        InfoRow2 = place.ToInfoRow2();
        OnPropertyChanged(nameof(PlaceId));
        OnPropertyChanged(nameof(InfoRow1));
        OnPropertyChanged(nameof(InfoRow2));
        evaluateChange();
    }
    public override string ToString() => $"{RequestType} | {DateFrom} | {DateTo}";
    /// <summary>
    /// The initializer runs the setters in order, so the copy's date setters rebuild its header and
    /// run evaluateChange before HeaderRow and State are assigned.
    /// </summary>
    public object Clone() => new AdHocRequestDo
    {
        Id = Id,
        GroupingDay = GroupingDay,
        RequestType = RequestType,
        DateFrom = DateFrom,
        DateTo = DateTo,
        IsWholeDayRequest = IsWholeDayRequest,
        HeaderRow = HeaderRow,
        InfoRow1 = InfoRow1,
        InfoRow2 = InfoRow2,
        LicencePlate = LicencePlate,
        IsBusinessTrip = IsBusinessTrip,
        IsHolidays = IsHolidays,
        PlaceId = PlaceId,
        State = State
    };
    /// <summary>
    /// Goes through the setters like Clone, so if this instance is New, the State assignment at the
    /// end has no effect.
    /// </summary>
    public void Update(AdHocRequestDo request)
    {
        GroupingDay = request.GroupingDay;
        RequestType = request.RequestType;
        DateFrom = request.DateFrom;
        DateTo = request.DateTo;
        IsWholeDayRequest = request.IsWholeDayRequest;
        HeaderRow = request.HeaderRow;
        InfoRow1 = request.InfoRow1;
        InfoRow2 = request.InfoRow2;
        LicencePlate = request.LicencePlate;
        IsBusinessTrip = request.IsBusinessTrip;
        IsHolidays = request.IsHolidays;
        PlaceId = request.PlaceId;
        State = request.State;
    }
    public IDisposable Subscribe(IObserver<ObservableCollection<AdHocRequestDo>> observer)
    {
        // A repeated observer is not added twice, but a new Unsubscriber is still returned for it.
        if (!_observers.Contains(observer))
            _observers.Add(observer);
        return new Unsubscriber(_observers, observer);
    }
    /// <summary>
    /// Raises notifications for the place fields without changing them, so bound views reread the
    /// current values.
    /// </summary>
    public void UpdateUI()
    {
        OnPropertyChanged(nameof(PlaceId));
        OnPropertyChanged(nameof(InfoRow1));
        OnPropertyChanged(nameof(InfoRow2));
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// State ends as New whatever the starting state, because the setter either stores New or is
    /// already holding it.
    /// </summary>
    private static AdHocRequestDo createNew() => new()
    {
        Id = null,
        State = AdHocRequestState.New,
        GroupingDay = null
    };

    public static AdHocRequestDo CreateNew(DateTime date, RequestType requestType)
    {
        var request = createNew();
        // Since the state is New, evaluateChange leaves it alone. If the default DateTo is
        // earlier, validateDateFrom first pulls DateTo up to DateFrom, and the next line then sets
        // the real end.
        request.DateFrom = DateTimeHelper.GetWholeDayDateIntervalUTC(date).Item1;
        request.DateTo = DateTimeHelper.GetWholeDayDateIntervalUTC(date).Item2;
        request.RequestType = requestType;
        request.GroupingDay = new GroupingDay()
        {
            DayType = RealDayType.None,
            DateText = request.DateFrom.ToString("ddd d.MMMM yyyy"),
            Date = request.DateFrom
        };
        return request;
    }
    #endregion
}
