/*
 * Holds the state behind booking office places, parking places and remote work for one selected
 * day, and raises property-change notifications for the bindings. Setting a date loads that day's
 * requests into CurrentAdHocRequests. It also runs loadLastBookedPositions, then loads free office
 * and parking places for the chosen floors. The add commands append new requests to that
 * collection, and its CollectionChanged handler re-validates, registers each real request with the
 * broker service and checks for overlaps in the background. SaveAdHocChanges gathers new, changed
 * and deleted items into one SaveRequestsInputDto, sends it, clears the change state and reloads.
 * Undo restores items from a cloned snapshot taken each time the collection is replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using GarreRex.API.DataModels.Places.App.Extensions;
using GarreRex.API.DataModels.Places.App.Interfaces;
using GarreRex.API.DataModels.Places;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.SaveRequests;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.Services.Helpers;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Requests;
using GarreRex.APP.DataModels.Users;
using GarreRex.Exceptions;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Places.App;

namespace GarreRex.API.Services;


public partial class AdHocBookingRepository : ObservableObject
{
	/// <summary>
	/// The three modes set by SelectOfficePlaces, SelectParkingPlaces and SelectHO. OP makes
	/// StraitLocations list offices, and ReturnToAdhoc then sets the office floor. PA sets the
	/// parking floor. HO loads nothing in ReturnToAdhoc.
	/// </summary>
	private enum BookingType { OP, PA, HO }

	/// <summary>
	/// Floor used to load free office places. When it is empty, loadAdHocFreeOfficePositions shows
	/// a popup and stops. loadLastBookedPositions fills it only while it is still empty, so a floor
	/// the user chose is kept.
	/// </summary>
	private string _selectedOfficeFloorId = string.Empty;

	private StraitLocation _selectedStraitLocation;
	/// <summary>
	/// Floor used to load free parking places. Unlike the office floor, loadLastBookedPositions
	/// overwrites it whenever the last parking booking carries a floor id.
	/// </summary>
	public string SelectedParkFloorId;
	/// <summary>
	/// Cache behind CountryLocations. It is null until first read, then an empty list, which
	/// LoadCountryLocations replaces with the loaded one.
	/// </summary>
	private List<CountryLocations> _countryLocations;
	private CountryLocations _selectedCountry;
	private bool _currentAdHocRequestsLoading;
	private bool _currentAdHocFreeOfficesLoading;
	private ObservableCollection<IPlace> _adHocAvailableOffices;
	private IPlace _selectedAdHocAvailableOffice;
	private ObservableCollection<IPlace> _adHocAvailableParkingPlaces;
	private IPlace _selectedAdHocAvailableParking;
	/// <summary>
	/// Starts as the current local time marked as UTC, not midnight, so it keeps the time of day;
	/// only its date part is used for slots and day intervals.
	/// </summary>
	private DateTime? _selectedAdHocDate = DateTimeHelper.SwitchToUtc(DateTime.Now);
	private BookingType _adhocSelectedType;

	private readonly IAuthenticationService _authService;
	private readonly IBookingService _bookingService;
	private readonly IPlaceService _placeService;
	private readonly AddressesRepository _addressesRepository;
	/// <summary>
	/// The broker keeps a queue of update and release requests for individual items.
	/// IsAdHocSaveEnabled requires that queue to be empty, and its ProcessFinished event re-raises
	/// save and undo state.
	/// </summary>
	private readonly AdHocBookingBrokerService _adhocBrokerService;
	private readonly RemoteLocationRepository _remoteLocationRepository;
	private readonly UserInfoRepository _userInfoRepository;
	private readonly LoggingRepository _loggingRepo;
	private readonly IFinalBookingService _finalBookingService;
	private readonly AppDataRepository _appDataRepository;
	private readonly ICountryConfigurationService _countryConfigurationService;

	/// <summary>
	/// Subscriptions are made last, after every field is assigned, because the handlers read those
	/// fields. registerLocationRepositoryPropertyChanged also runs countryTimeChanged once, so
	/// SplitHours is filled at start with the default 10-minute step.
	/// </summary>
	public AdHocBookingRepository(IAuthenticationService authService, IPlaceService placeService, AddressesRepository addressesRepository, IBookingService bookingService, AdHocBookingBrokerService adhocBrokerService, RemoteLocationRepository remoteLocationRepository, UserInfoRepository userInfoRepository, LoggingRepository loggingRepo, IFinalBookingService finalBookingService, AppDataRepository appDataRepository, ICountryConfigurationService countryConfigurationService)
	{
		_authService = authService;
		_placeService = placeService;
		_bookingService = bookingService;
		_addressesRepository = addressesRepository;
		_adhocBrokerService = adhocBrokerService;
		_remoteLocationRepository = remoteLocationRepository;
		_userInfoRepository = userInfoRepository;
		_loggingRepo = loggingRepo;
		_finalBookingService = finalBookingService;
		_appDataRepository = appDataRepository;
		_countryConfigurationService = countryConfigurationService;
		registerAdHocBrokerServiceStateChanged();
		registerLocationRepositoryPropertyChanged();
		registerUserInfoRepositoryPropertyChanged();
	}

	private void registerAdHocBrokerServiceStateChanged()
	{
		// The queue may have just emptied, which changes IsAdHocSaveEnabled, and undo availability
		// is re-read with it.
		_adhocBrokerService.ProcessFinished += () =>
		{
			OnPropertyChanged(nameof(IsAdHocSaveEnabled));
			OnPropertyChanged(nameof(IsAdHocUndoEnabled));
		};
	}

	public StraitLocation SelectedStraitLocation
	{
		get { return _selectedStraitLocation; }
		set
		{
			// Reference comparison: picking the same location again does not reload or navigate.
			if (_selectedStraitLocation == value) return;
			_selectedStraitLocation = value;
			OnPropertyChanged(nameof(SelectedStraitLocation));
			OnPropertyChanged(nameof(HasSelectedStraitLocation));
			// The new location is pushed to the remote location repository before ReturnToAdhoc
			// reads SelectedStraitLocation to pick a floor.
			_remoteLocationRepository.UpdateSelectedLocation(_selectedStraitLocation);
			// Not awaited. The setter returns at once, while ReturnToAdhoc sets the floor, starts
			// the free-place load and navigates back.
			ReturnToAdhocCommand.ExecuteAsync(null);
		}
	}

	public bool HasSelectedStraitLocation => SelectedStraitLocation != null;

	/// <summary>
	/// Plain storage with no notification. Changing it does not reload anything; the loaders read
	/// it when they next run.
	/// </summary>
	public string SelectedOfficeFloorId
	{
		get { return _selectedOfficeFloorId; }
		set { _selectedOfficeFloorId = value; }
	}

	public List<StraitLocation> StraitLocations
	{
		get
		{
			if (SelectedCountry == null)
			{
				return new List<StraitLocation>();
			}
			else
			{
				// Offices are returned only when OP is selected. PA and HO both return the parking
				// list.
				return !IsSelectedOP ? SelectedCountry.StraitParkings : SelectedCountry.StraitOffices;
			}
		}
	}

	public List<CountryLocations> CountryLocations
	{
		get
		{
			// Lazy load. The first read stores an empty list and starts LoadCountryLocations in
			// the background. Reads made during the load get that same empty list instead of
			// starting another load. The completed load replaces the field and raises the change
			// so bindings read again.
			if (_countryLocations != null) return _countryLocations;

			_countryLocations = new List<CountryLocations>();

			_ = Task.Run(async () =>
			{
				// load data
				await LoadCountryLocations();
			});

			return _countryLocations;
		}
	}

	public CountryLocations SelectedCountry
	{
		get { return _selectedCountry; }
		set
		{
			// No equality check: every set raises both notifications. This includes a null set
			// from setDefaultCountry when the last used country is not in the list.
			_selectedCountry = value;
			OnPropertyChanged(nameof(SelectedCountry));
			OnPropertyChanged(nameof(StraitLocations));
		}
	}


	/// <summary>
	/// Last office planning, taken from loadLastBookedPositions. setDefaultCountry does nothing
	/// until a load has set it.
	/// </summary>
	private PlaceAddressDto _lastOp;
	/// <summary>
	/// Sorting by x.LocationId == locId in descending order puts the last used location first and keeps the
	/// others in their order, because OrderBy is stable.
	/// </summary>
	private void setDefaultCountry()
	{
		if (_lastOp == null) return;
		var countryId = _lastOp.CountryId;
		// List.Find returns null when no country has the last used id. SelectedCountry then stays
		// null and StraitLocations becomes an empty list.
		SelectedCountry = CountryLocations.Find(x => x.Country.Id == countryId);
		if (SelectedCountry != null)
		{
			var locId = _lastOp.LocationId;
			// Example: offices with LocationId A, B, C and last used B become B, A, C, because
			// true keys sort first in descending order. The reordered lists are written back into
			// the country object, so the order persists for later reads.
			SelectedCountry.StraitOffices = SelectedCountry.StraitOffices.OrderByDescending(x => x.LocationId == locId).ToList();
			SelectedCountry.StraitParkings = SelectedCountry.StraitParkings.OrderByDescending(x => x.LocationId == locId).ToList();
		}
	}

	/// <summary>
	/// The toolkit generates the public IsRefreshingFloorLocations property from this field. It is
	/// true while LoadCountryLocations runs.
	/// </summary>
	[ObservableProperty]
	bool isRefreshingFloorLocations;

	[RelayCommand]
	public async Task LoadCountryLocations()
	{
		IsRefreshingFloorLocations = true;
		// Replaces the cache outright. Anyone holding the earlier empty list keeps that old
		// instance, which is why both properties are raised next.
		_countryLocations = await _placeService.LoadCountryLocations();
		OnPropertyChanged(nameof(CountryLocations));
		OnPropertyChanged(nameof(StraitLocations));
		// Runs after the list is in place, because setDefaultCountry searches CountryLocations for
		// the last used country.
		setDefaultCountry();
		IsRefreshingFloorLocations = false;
	}

	[RelayCommand]
	public void ChangeLocationAppear()
	{
		// Runs each time the location page appears. When a last office planning is known, the
		// country is reset to it and its locations are reordered again.
		setDefaultCountry();
	}

	[RelayCommand]
	public async Task ReturnToAdhoc()
	{
		// Without a location there is no floor to use, so nothing happens, not even navigation.
		if (SelectedStraitLocation is null) return;

		// With no date set, the method neither loads nor navigates back.
		if (SelectedAdHocDate != null)
		{
			if (IsSelectedOP)
			{
				SelectedOfficeFloorId = SelectedStraitLocation.Id;
				// Fire-and-forget: navigation below happens before the free places arrive, and the
				// loading flag tells the view a load is in progress.
				_ = Task.Run(async () =>
				{
					CurrentAdHocFreeOfficesLoading = true;
					await loadAdHocFreeOfficePositions(SelectedAdHocDate.Value);
					CurrentAdHocFreeOfficesLoading = false;
				});
			}
			else if (IsSelectedPA)
			{
				SelectedParkFloorId = SelectedStraitLocation.Id;
				_ = Task.Run(async () =>
				{
					CurrentAdHocFreeOfficesLoading = true;
					// The zone type string is passed through to the place service as the zone
					// filter for parking places.
					await loadAdHocFreeParkingPositions(SelectedAdHocDate.Value, "ZONE_TYPE_EMPLOYEE_PARKING");
					CurrentAdHocFreeOfficesLoading = false;
				});
			}
			// Shell route ".." goes back one page. In HO mode this is the only step taken.
			await AppShell.Current.GoToAsync("..");
		}
	}

	[RelayCommand]
	private async Task StartChangeLocationFromOfficePlanning()
	{
		// The mode must be set before navigating, so StraitLocations lists offices when the
		// location page reads it.
		await SelectOfficePlaces();
		await AppShell.Current.GoToAsync("ChangeLocationPage");
	}

	[RelayCommand]
	private async Task StartChangeLocationFromEmployeParking()
	{
		// Sets PA mode first, so the location page lists parking locations.
		await SelectParkingPlaces();
		await AppShell.Current.GoToAsync("ChangeLocationPage");
	}

	/// <summary>
	/// Minutes between time slots in SplitHours. It defaults to 10 and is replaced by the country's
	/// AllowedHourSplit when CountryInfo changes.
	/// </summary>
	private int _splitHourTime = 10;
	public int SplitHourTime
	{
		get { return _splitHourTime; }
		set
		{
			// The early return also skips countryTimeChanged, so an unchanged step does not
			// rebuild the slots.
			if (_splitHourTime == value) return;
			SetProperty(ref _splitHourTime, value);
			countryTimeChanged();
		}
	}

	/// <summary>
	/// Time-slot list rebuilt by generateSplitHours each time the date or the step changes. It is
	/// replaced whole and never edited in place.
	/// </summary>
	private List<DateTimeRange> _splitHours = new();
	public List<DateTimeRange> SplitHours
	{
		get { return _splitHours; }
		set
		{
			SetProperty(ref _splitHours, value);
			OnPropertyChanged(nameof(SplitHours));
		}
	}

	/// <summary>
	/// Only the time of day of these values matters. countryTimeChanged moves them onto the
	/// selected date.
	/// </summary>
	public DateTime WorkingHoursFrom { get; set; }
	public DateTime WorkingHoursTo { get; set; }

	private void countryTimeChanged()
	{
		// With no date selected, today's local date is used instead.
		DateTime dt = (SelectedAdHocDate != null) ? (DateTime)SelectedAdHocDate : System.DateTime.Today;
		DateOnly dte = new DateOnly(dt.Year, dt.Month, dt.Day);

		// Built from hour, minute and second, so fractions of a second are dropped. Example:
		// 08:30:15.500 on any day becomes 08:30:15 on the selected day.
		TimeOnly tmf = new TimeOnly(this.WorkingHoursFrom.Hour, this.WorkingHoursFrom.Minute, this.WorkingHoursFrom.Second);
		TimeOnly tmt = new TimeOnly(this.WorkingHoursTo.Hour, this.WorkingHoursTo.Minute, this.WorkingHoursTo.Second);

		WorkingHoursFrom = new DateTime(dte, tmf);
		WorkingHoursTo = new DateTime(dte, tmt);

		// Slots are rebuilt for the same date the working hours were just moved to.
		generateSplitHours();
	}

	private void generateSplitHours()
	{
		List<DateTimeRange> retLst = new();
		DateTime dt = (SelectedAdHocDate != null) ? (DateTime)SelectedAdHocDate : System.DateTime.Today;
		DateOnly dte = new DateOnly(dt.Year, dt.Month, dt.Day);

		// The loop runs from the selected day's midnight up to, but not including, the next
		// midnight.
		DateTime dtf = new DateTime(dte, new TimeOnly(0, 0, 0));
		DateTime dtt = new DateTime(dte.AddDays(1), new TimeOnly(0, 0, 0));

		while (dtf < dtt)
		{
			var newItem = new DateTimeRange(dtf);
			// The midnight slot is shifted one second later. Example: with step 10 the slots are
			// 00:00:01, 00:10, 00:20 … 23:50, which is 144 entries.
			if (newItem.ToTimeString() == "00:00") newItem = new DateTimeRange(dtf.AddSeconds(1));
			retLst.Add(newItem);

			dtf = dtf.AddMinutes(SplitHourTime);
		}
		// A final end-of-day slot at 23:59:59, flagged as midnight, makes 145 entries for a
		// 10-minute step.
		retLst.Add(new DateTimeRange(dtt.AddSeconds(-1), midnight: true));

		// Assigning through the property notifies bindings once the whole list is built.
		SplitHours = retLst;
	}

	/// <summary>
	/// Used as the title of the popups shown when no floor is selected or loading fails.
	/// </summary>
	public string AppName => Microsoft.Maui.ApplicationModel.AppInfo.Current.Name;
	public Action NavigateToOfficeBooking { get; set; }
	public Action NavigateToRemoteWorking { get; set; }
	public Action NavigateToParking { get; set; }
	/// <summary>
	/// Set by the view. The SelectedAdHocDate setter invokes it without a null check, so it must be
	/// assigned before the date is changed.
	/// </summary>
	public Action CloseBottomSheet { get; set; }

	public bool CurrentAdHocRequestsLoading
	{
		get { return _currentAdHocRequestsLoading; }
		set
		{
			// The value is stored synchronously, so code reading the getter sees it at once; the
			// three notifications are posted from a background task and reach bindings later.
			if (_currentAdHocRequestsLoading == value) return;
			_currentAdHocRequestsLoading = value;
			_ = Task.Run(() =>
			{
				OnPropertyChanged(nameof(CurrentAdHocRequestsLoading));
				OnPropertyChanged(nameof(DateTimeSelectorEnabled));
				OnPropertyChanged(nameof(ShowAdhocLoading));
			});
		}
	}

	public bool CurrentAdHocFreeOfficesLoading
	{
		get { return _currentAdHocFreeOfficesLoading; }
		set
		{
			// One flag covers both the office and the parking free-place loads.
			// LoadAdHocFreeOfficePositions clears it only after both tasks finish.
			if (_currentAdHocFreeOfficesLoading == value) return;
			_currentAdHocFreeOfficesLoading = value;
			_ = Task.Run(() =>
			{
				OnPropertyChanged(nameof(CurrentAdHocFreeOfficesLoading));
				OnPropertyChanged(nameof(DateTimeSelectorEnabled));
				OnPropertyChanged(nameof(ShowAdhocLoading));
			});
		}
	}

	/// <summary>
	/// The busy indicator covers saving and loading requests, but not loading free places.
	/// </summary>
	public bool ShowAdhocLoading => IsSaving || CurrentAdHocRequestsLoading;

	public DateTime? SelectedAdHocDate
	{
		get { return _selectedAdHocDate; }
		set
		{
			// While unsaved edits exist, the date cannot change, so the edits are not lost by a
			// reload. DateTimeSelectorEnabled reflects the same rule in the view.
			if (AreAnyChangesInAdHocRequests) return;
			// Nullable comparison of full ticks, so the same day with a different time of day
			// still counts as a change.
			if (value == _selectedAdHocDate) return;

			_selectedAdHocDate = value;
			// Slots and working hours are rebuilt synchronously, before the background loads
			// start.
			countryTimeChanged();
			_ = Task.Run(() =>
			{
				OnPropertyChanged(nameof(SelectedAdHocDate));
				OnPropertyChanged(nameof(SelectedAdHocDateText));
				// The request load and the free-place load start independently; neither waits for
				// the other.
				_ = Task.Run(LoadAdHocRequests);
				LoadAdHocFreeOfficeParkingPositions();
				CloseBottomSheet.Invoke();
			});
		}
	}

	/// <summary>
	/// Formatted with the current culture. Example: a short weekday name, the day without a leading
	/// zero and a short month name. Shows "n/a" when no date is set.
	/// </summary>
	public string SelectedAdHocDateText => SelectedAdHocDate != null ? SelectedAdHocDate.Value.ToString("ddd d.MMM yyyy") : "n/a";

	/// <summary>
	/// The date picker is disabled during either load and while there are unsaved changes.
	/// </summary>
	public bool DateTimeSelectorEnabled => !CurrentAdHocRequestsLoading && !CurrentAdHocFreeOfficesLoading && AreNoChangesInAdHocRequests;

	public ObservableCollection<IPlace> AdHocAvailableOffices
	{
		get
		{
			// Lazy load. While the field is null and nothing is loading, the combined free-place
			// load starts and a fresh empty collection is returned. While a load is running and
			// the field is still null, the getter returns null.
			if (_adHocAvailableOffices == null && !CurrentAdHocFreeOfficesLoading)
			{
				_ = Task.Run(() => LoadAdHocFreeOfficeParkingPositions());
				return new ObservableCollection<IPlace>();
			}
			return _adHocAvailableOffices;
		}
		set
		{
			SetProperty(ref _adHocAvailableOffices, value);
		}
	}

	private void tryUpdateSelectedOfficeRequest()
	{
		// Picking a different free office while an office request is selected moves that request
		// to the new place. The PlaceId comparison stops a re-pick of the same place from touching
		// it.
		if (SelectedAdHocRequest != null && SelectedAdHocRequest.RequestType == RequestType.Office && SelectedAdHocAvailableOffice != null)
		{
			if (SelectedAdHocAvailableOffice.PlaceId != SelectedAdHocRequest?.PlaceId)
			{
				SelectedAdHocRequest?.UpdatePlace(SelectedAdHocAvailableOffice);
			}
		}
	}

	private void tryUpdateSelectedParkingRequest()
	{
		// Same rule for parking: a parking request that is selected follows the chosen free
		// parking place.
		if (SelectedAdHocRequest != null && SelectedAdHocRequest.RequestType == RequestType.Parking && SelectedAdHocAvailableParking != null)
		{
			if (SelectedAdHocAvailableParking.PlaceId != SelectedAdHocRequest?.PlaceId)
			{
				SelectedAdHocRequest?.UpdatePlace(SelectedAdHocAvailableParking);
			}
		}
	}

	public IPlace SelectedAdHocAvailableOffice
	{
		get { return _selectedAdHocAvailableOffice; }
		set
		{
			// Reference check. Setting the same place again raises nothing and does not update the
			// request.
			if (_selectedAdHocAvailableOffice == value) return;
			_selectedAdHocAvailableOffice = value;
			OnPropertyChanged(nameof(SelectedAdHocAvailableOffice));
			OnPropertyChanged(nameof(IsAddNewOfficeFullDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewOfficePartialDayBookingEnabled));
			// Runs after the notifications, so the new place is moved into the selected request
			// last.
			tryUpdateSelectedOfficeRequest();
		}
	}

	public void TryDeselectOfficeItem(IPlace item)
	{
		// Clears only when this exact instance is the current selection. A null item or any other
		// item is ignored.
		if (item != null && item == SelectedAdHocAvailableOffice)
		{
			SelectedAdHocAvailableOffice = null;
		}
	}

	public void TryDeselectParkingItem(IPlace item)
	{
		if (item != null && item == SelectedAdHocAvailableParking)
		{
			SelectedAdHocAvailableParking = null;
		}
	}

	public ObservableCollection<IPlace> AdHocAvailableParkingPlaces
	{
		get
		{
			// Same lazy pattern as the office list: while the field is null and a load is running,
			// the getter returns null.
			if (_adHocAvailableParkingPlaces == null && !CurrentAdHocFreeOfficesLoading)
			{
				_ = Task.Run(() => LoadAdHocFreeOfficeParkingPositions());
				return new ObservableCollection<IPlace>();
			}
			return _adHocAvailableParkingPlaces;
		}
		set
		{
			SetProperty(ref _adHocAvailableParkingPlaces, value);
		}
	}

	public IPlace SelectedAdHocAvailableParking
	{
		get { return _selectedAdHocAvailableParking; }
		set
		{
			// Reference check, then the same notify-and-update sequence as the office selection.
			if (_selectedAdHocAvailableParking == value) return;
			_selectedAdHocAvailableParking = value;
			OnPropertyChanged(nameof(SelectedAdHocAvailableParking));
			OnPropertyChanged(nameof(IsAddNewParkingFullDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewParkingPartialDayBookingEnabled));
			tryUpdateSelectedParkingRequest();
		}
	}

	[RelayCommand]
	public void LoadAdHocFreeOfficeParkingPositions()
	{
		if (SelectedAdHocDate != null)
		{
			CurrentAdHocFreeOfficesLoading = true;
			OnPropertyChanged(nameof(CurrentAdHocFreeOfficesLoading));
			// loadLastBookedPositions runs first because it may fill the floor ids and defaults
			// that the office and parking loads read.
			_ = Task.Run(loadLastBookedPositions).ContinueWith(async _ =>
			{
				var officeTask = loadAdHocFreeOfficePositions(SelectedAdHocDate.Value);
				var parkingTask = loadAdHocFreeParkingPositions(SelectedAdHocDate.Value, "ZONE_TYPE_EMPLOYEE_PARKING");
				// Office and parking places load in parallel, and the shared flag is cleared only
				// after both finish.
				await Task.WhenAll(officeTask, parkingTask);
				CurrentAdHocFreeOfficesLoading = false;
				OnPropertyChanged(nameof(CurrentAdHocFreeOfficesLoading));
			});
			return;
		}

		// With no date there are no free places to load, so the request list is reset to a new
		// empty collection instead.
		CurrentAdHocRequests = new RealObservableCollection<IRequestItem>();
	}

	/// <summary>
	/// Called by the SelectedAdHocRequest setter with each new non-null selection.
	/// </summary>
	public Action<AdHocRequestDo> NavigateToItemAction { get; set; }

	/// <summary>
	/// Picks the navigation callback that matches the selected request's type. No selection, or a
	/// type other than office, remote or parking, invokes nothing. The callbacks are null-checked.
	/// </summary>
	void evaluateDisplayingOfEditPart()
	{
		if (SelectedAdHocRequest != null)
		{
			if (SelectedAdHocRequest.RequestType == RequestType.Office)
			{
				NavigateToOfficeBooking?.Invoke();
			}
			else if (SelectedAdHocRequest.RequestType == RequestType.Remote)
			{
				NavigateToRemoteWorking?.Invoke();
			}
			else if (SelectedAdHocRequest.RequestType == RequestType.Parking)
			{
				NavigateToParking?.Invoke();
			}
		}
	}

	private async Task loadAdHocFreeParkingPositions(DateTime date, params string[] zoneTypes)
	{
		// Cleared first, so places from the previous floor or date vanish even when a guard below
		// returns early.
		AdHocAvailableParkingPlaces = new ObservableCollection<IPlace>();

		// Users without parking permission always end with an empty list and see no popup.
		if (!CanUserBookParkingPlace) return;

		if (date == default)
		{
			System.Console.WriteLine("loadFreeParkingPositions - not started cause has no input");
			return;
		}

		if (!_authService.IsLoggedIn)
		{
			System.Console.WriteLine("loadFreeParkingPositions - not started cause user is not logged in");
			return;
		}
		// A missing parking floor stops the load with a popup. This can happen when no last
		// parking booking supplied one and no location was picked.
		if (string.IsNullOrEmpty(SelectedParkFloorId))
		{
			await MessagePopup.ShowOkMessage(AppName, localization.selectParkingLocationFirst);
			System.Console.WriteLine("loadFreeParkingPositions - not started cause there is not selected floor");
			return;
		}

		var res = new List<PlaceDo>();
		System.Console.WriteLine("loadFreeParkingPositions - loading started");
		try
		{
			// loadAdHocFreePlacesByFloor catches its own errors and returns an empty list, so this
			// catch covers only exceptions outside that call.
			res = await loadAdHocFreePlacesByFloor(date, SelectedParkFloorId, zoneTypes);
		}
		catch
		{
			System.Console.WriteLine("loadFreeParkingPositions - error by loading free parking places");
		}
		System.Console.WriteLine($"loadFreeParkingPositions - loading finished {res.Count}");
		// The list is replaced with the result, which is empty on failure.
		AdHocAvailableParkingPlaces = new ObservableCollection<IPlace>(res);
		System.Console.WriteLine("loadFreeParkingPositions - CurrentAdHocFreeOfficesLoading = false");
	}

	private async Task<List<PlaceDo>> loadAdHocFreePlacesByFloor(DateTime date, string floorId, string[] zoneTypes = null)
	{
		var result = new List<PlaceDo>();

		try
		{
			// Item1 and Item2 are the start and end of the whole day in UTC, as computed by
			// DateTimeHelper.
			var interval = DateTimeHelper.GetWholeDayDateIntervalUTC(date);
			var from = interval.Item1;

			// For today the window starts now, so slots that already passed are not offered as
			// free.
			if (date.Date == DateTime.Now.Date) from = DateTime.Now; //for today book just free from now

			// A null zone filter becomes an empty array; offices are loaded this way, with no zone
			// types.
			var res = await _placeService.GetAvailableAddresses(floorId, from, interval.Item2, zoneTypes ?? new string[] { });

			result = res.Select(r => r.ToPlaceDo()).ToList();
			return result;
		}
		catch
		{
			// On any failure a popup is shown and the empty list is returned, so callers get no
			// exception from here.
			await MessagePopup.ShowOkMessage(AppName, localization.exceptionAdhocLoadingAvailablePositions);
			return result;
		}
	}

	public async Task CheckLogin()
	{
		//refresh login repo
		if (_appDataRepository != null && _appDataRepository.IsLoggedIn == false)
		{
			await _appDataRepository.Login();
			// Raising CurrentAdHocRequests makes bindings read the getter again. While the list is
			// still null, that read starts the lazy load now that a login exists.
			OnPropertyChanged(nameof(CurrentAdHocRequests));
		}
	}

	/// <summary>
	/// This and the next default fields are filled from the last bookings by
	/// loadLastBookedPositions. Each keeps its earlier value when the last booking has none. The
	/// licence plate and the remote location and description seed new requests.
	/// </summary>
	private string _adHocDefaultOfficeBooking = string.Empty;
	public string AdHocDefaultOfficeBooking
	{
		get { return _adHocDefaultOfficeBooking; }
		set
		{
			SetProperty(ref _adHocDefaultOfficeBooking, value);
		}
	}

	private string _adHocDefaultRemoteDesc = string.Empty;
	public string AdHocDefaultRemoteDesc
	{
		get { return _adHocDefaultRemoteDesc; }
		set
		{
			SetProperty(ref _adHocDefaultRemoteDesc, value);
		}
	}

	private string _adHocDefaultRemoteLoc = string.Empty;
	public string AdHocDefaultRemoteLoc
	{
		get { return _adHocDefaultRemoteLoc; }
		set
		{
			SetProperty(ref _adHocDefaultRemoteLoc, value);
		}
	}

	private string _adHocDefaultParkingPlace = string.Empty;
	public string AdHocDefaultParkingPlace
	{
		get { return _adHocDefaultParkingPlace; }
		set
		{
			SetProperty(ref _adHocDefaultParkingPlace, value);
		}
	}

	private string _adHocDefaultLicensePlate = string.Empty;
	public string AdHocDefaultLicensePlate
	{
		get { return _adHocDefaultLicensePlate; }
		set
		{
			SetProperty(ref _adHocDefaultLicensePlate, value);
		}
	}

	private async Task loadLastBookedPositions()
	{
		try
		{
			var lastReqs = await _bookingService.LoadLastRequests_T();
			// A null result is thrown so it lands in the catch below, which only logs. None of the
			// defaults are then changed.
			if (lastReqs == null) throw new Exception("failed to load Last requests");

			// Passes the country of the last office planning. If the repository then raises
			// CountryInfo, the handler from registerLocationRepositoryPropertyChanged updates
			// SplitHourTime and the slots.
			await _remoteLocationRepository.UpdateCountryInfo(lastReqs?.OfficePlanning?.CountryId);

			// The office floor is taken from history only when none is chosen yet, so a floor the
			// user picked is kept.
			if (!string.IsNullOrEmpty(lastReqs?.OfficePlanning?.FloorId) && string.IsNullOrEmpty(SelectedOfficeFloorId))
			{
				SelectedOfficeFloorId = lastReqs.OfficePlanning?.FloorId;
			}

			if (!string.IsNullOrEmpty(lastReqs?.OfficePlanning?.PlaceId))
			{
				AdHocDefaultOfficeBooking = lastReqs.OfficePlanning?.PlaceId;
			}
			if (!string.IsNullOrEmpty(lastReqs?.RemoteWork?.Description))
			{
				AdHocDefaultRemoteDesc = lastReqs.RemoteWork?.Description;
			}
			if (!string.IsNullOrEmpty(lastReqs?.RemoteWork?.Location))
			{
				AdHocDefaultRemoteLoc = lastReqs.RemoteWork.Location;
			}

			if (!string.IsNullOrEmpty(lastReqs?.EmployeeParking?.PlaceId))
			{
				AdHocDefaultParkingPlace = lastReqs.EmployeeParking?.PlaceId;
			}

			if (!string.IsNullOrEmpty(lastReqs?.EmployeeParking?.FloorId))
			{
				// The parking floor is overwritten whenever the last parking booking has one, even
				// if a floor was already chosen.
				SelectedParkFloorId = lastReqs?.EmployeeParking?.FloorId;
			}
			if (!string.IsNullOrEmpty(lastReqs?.EmployeeParking?.LicensePlate))
			{
				AdHocDefaultLicensePlate = lastReqs?.EmployeeParking?.LicensePlate;
			}

			// Stored last, so setDefaultCountry sees a last office planning only after the steps
			// above have run without an exception.
			_lastOp = lastReqs?.OfficePlanning;
		}
		catch
		{
			System.Console.WriteLine("loadLastBookedPositions - error by loading last positions");
		}
	}

	public bool IsAdHocDeleteEnabled => SelectedAdHocRequest != null;

	[RelayCommand]
	void DeleteSelectedAdHocRequest()
	{
		if (SelectedAdHocRequest == null) return;

		var item = SelectedAdHocRequest;
		// New items were never saved, so removing them from the list is enough. Any other item
		// must also be remembered so the save can delete it on the server.
		if (SelectedAdHocRequest.State == AdHocRequestState.New)
		{
			//just remove from list
			CurrentAdHocRequests.Remove(item);
			_loggingRepo.LogInfo($"Deleted (only removed) {item?.RequestType} {item?.Id}.", "", item?.Id, "", LoggingDataType.Info);
		}
		else
		{
			// Removal raises CollectionChanged, but the handler only repaints for removals; it
			// neither validates nor registers anything with the broker.
			CurrentAdHocRequests.Remove(item); //for immediate hide from viewmodel
			_deletedItems.Add(item);
			_loggingRepo.LogInfo($"Deleted {item?.RequestType} {item?.Id}, added to delete list.", "", item?.Id, "", LoggingDataType.Info);
		}

		// In both cases the broker is asked to release the item.
		_adhocBrokerService.AddReleaseUpdateRequest(item);

		//unselect current
		SelectedAdHocRequest = null;

		// Notified after the selection is cleared, so the views read the shortened list with
		// nothing selected.
		OnPropertyChanged(nameof(CurrentAdHocRequests));

		OnPropertyChanged(nameof(IsAdHocSaveEnabled));
		OnPropertyChanged(nameof(IsAdHocUndoEnabled));
	}



	/// <summary>
	/// Items removed from the list that the next save must delete on the server. fillForDeletion
	/// sends them, undoAllDeletedItems restores them, and any entry here counts as an unsaved
	/// change.
	/// </summary>
	private readonly List<IRequestItem> _deletedItems = new();
	private void clearDeletedItems()
	{
		_deletedItems.Clear();
		_loggingRepo.LogInfo($"All deleted items cleared");
	}
	private void undoAllDeletedItems()
	{
		// Each Add raises CollectionChanged. For real requests, the handler re-validates,
		// registers the item with the broker and checks it for overlaps.
		foreach (var item in _deletedItems)
		{
			CurrentAdHocRequests.Add(item);
			_loggingRepo.LogInfo($"Undo delete of {item.RequestType} {item.Id}");
		}
		// Cleared after the loop, so the restored items no longer count as pending deletions.
		clearDeletedItems();
	}


	private async Task loadAdHocFreeOfficePositions(DateTime date)
	{
		// Unlike the parking load, this one neither clears the current list first nor checks a
		// permission. When a guard returns early, the previous offices stay shown.
		if (date == default)
		{
			System.Console.WriteLine("The loadFreeOfficePositions - not started cause has no input");
			return;
		}

		if (!_authService.IsLoggedIn)
		{
			System.Console.WriteLine("loadFreeOfficePositions - not started cause user is not logged in");
			return;
		}

		if (string.IsNullOrEmpty(SelectedOfficeFloorId))
		{
			await MessagePopup.ShowOkMessage(AppName, localization.selectOfficeLocationFirst);
			System.Console.WriteLine("loadFreeOfficePositions - not started cause there is not selected floor");
			return;
		}

		var res = new List<PlaceDo>();
		System.Console.WriteLine("loadFreeOfficePositions - loading started");
		try
		{
			// No zone types are passed, so places of every zone on the floor are requested.
			res = await loadAdHocFreePlacesByFloor(date, SelectedOfficeFloorId);
		}
		catch
		{
			System.Console.WriteLine("loadFreeOfficePositions - error by loading free offices");
		}
		System.Console.WriteLine($"loadFreeOfficePositions - loading finished {res.Count}");
		AdHocAvailableOffices = new ObservableCollection<IPlace>(res);
		System.Console.WriteLine("loadFreeOfficePositions - CurrentAdHocFreeOfficesLoading = false");
	}

	private async Task loadAdHocRequestsFor(DateTime date)
	{

		// Both guards wait 100 ms before returning, so a caller's toggles of the loading flag are
		// not immediate.
		if (date == default)
		{
			_loggingRepo.LogInfo("loadAdHocRequestsFor - not started cause has no input", LoggingDataType.Warning);
			await Task.Delay(100);
			return;
		}

		if (!_authService.IsLoggedIn)
		{
			_loggingRepo.LogInfo("loadAdHocRequestsFor - not started cause user is not logged in", LoggingDataType.Warning);
			await Task.Delay(100);
			return;

		}


		// Set here as well as in LoadAdHocRequests. The setter ignores the same value, so nested
		// sets cause no extra notifications.
		CurrentAdHocRequestsLoading = true;
		var dateRange = DateTimeHelper.GetWholeDayDateIntervalUTC(date);
		var res = new List<IRequestItem>();
		_loggingRepo.LogInfo($"loadAdHocRequestsFor - load started for {dateRange.Item1.Date:d}");
		try
		{
			var result = await _bookingService.LoadBookingAsync_T(dateRange.Item1, dateRange.Item2);

			// An empty day returns early. The flag and list are reset in a background task, so the
			// final flag reset below is skipped on this path.
			if (result.Count == 0)
			{
				_ = Task.Run(() =>
				{
					CurrentAdHocRequestsLoading = false;
					CurrentAdHocRequests = new RealObservableCollection<IRequestItem>();
					_loggingRepo.LogInfo($"loadAdHocRequestsFor - load interrupted no records found and may be error behind", LoggingDataType.Warning);
				});
				return;
			}

			// load location info for office plannings and employee parkings
			// get distinct places
			var officePlaces = result.SelectMany(x => x.OfficePlannings).Select(x => x.PlaceId).Distinct().ToList();
			// Distinct place ids of both kinds are merged into one address lookup. Example: two
			// bookings on place P plus a parking on Q query only P and Q.
			var employeeParkingPlaces = result.SelectMany(x => x.EmployeeParkings).Select(x => x.PlaceId).Distinct().ToList();

			var addresses = new List<PlaceAddressView>();
			if (employeeParkingPlaces.Any() || officePlaces.Any())
			{
				// get addresses for parkings
				addresses = await _addressesRepository.GetAddressesByPlaceId(officePlaces.Concat(employeeParkingPlaces).ToArray());
				_loggingRepo.LogInfo("Loaded addresses for AdHocRequests");
			}

			// Remote locations are loaded on demand, because converting requests below needs them.
			if (RemoteLocations == null)
			{
				await _remoteLocationRepository.LoadRemotesLocations();
				_loggingRepo.LogInfo("Loaded remote locations for AdHocRequests");
			}

			foreach (var item in result)
			{
				// Requests are converted only when remote locations exist. If they are still
				// missing after the load, the day ends up with an empty list.
				if (RemoteLocations != null)
				{
					var list = item.ToListOfAdHocRequestDo(addresses, RemoteLocations.Result);
					res.AddRange(list);
				}
			}

			// Sorted by start time; at equal starts, parking comes first because false sorts
			// before true. Example: office 08:00 and parking 08:00 list the parking first.
			res = res.OrderBy(r => r.DateFrom)
					 .ThenBy(r => r.RequestType != RequestType.Parking)
					 .ToList();

			// sets the requests to the current ad hoc requests
			CurrentAdHocRequests = new RealObservableCollection<IRequestItem>(res);

			_loggingRepo.LogInfo($"loadAdHocRequestsFor - load finished for {dateRange.Item1.Date:d} with {res.Count} records");
		}
		catch (Exception ex)
		{
			_loggingRepo.LogInfo($"LoadAdHocRequestsFor - error on load or final processing", ex.Message, LoggingDataType.Error);
			// something went wrong, set empty collection
			CurrentAdHocRequests = new RealObservableCollection<IRequestItem>();
		}

		System.Console.WriteLine("loadAdHocRequestsFor - CurrentAdHocRequestsLoading = false");
		CurrentAdHocRequestsLoading = false;
	}

	public bool IsAddNewOfficePartialDayBookingEnabled
	{
		get
		{
			// A chosen free office and a loaded list are both required.
			var officeSelected = SelectedAdHocAvailableOffice != null && _currentAdHocRequests != null;
			// Only whole-day office or remote requests block it. Example: an office booking from
			// 08:00 to 12:00 still allows another part-day office, but a whole-day remote does
			// not.
			var wholeDayBooked = _currentAdHocRequests?.Any(r => (r.RequestType == RequestType.Office || r.RequestType == RequestType.Remote) && r.IsWholeDayRequest) == true;
			return officeSelected && !wholeDayBooked;
		}
	}

	[RelayCommand]
	public void AddNewOfficePartialDayBooking()
	{
		if (SelectedAdHocAvailableOffice == null || SelectedAdHocDate == null || IsAddNewOfficePartialDayBookingEnabled == false) return;

		// The gap is proposed against the displayed parking and office requests; remote requests
		// are not considered. A null result means no gap was found, and nothing is added.
		var prop = DateTimeHelper.ProposeGapForNewPartialDayRequest(DisplayCurrentAdHocRequests
			.Where(r => r.RequestType is RequestType.Parking or RequestType.Office).ToList(), SelectedAdHocDate.Value);

		if (prop == null) return;

		var placeId = SelectedAdHocAvailableOffice.PlaceId;
		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Office);
		req.PlaceId = placeId;
		// The proposed times are marked as UTC before they are stored.
		req.DateFrom = DateTimeHelper.SwitchToUtc(prop.Item1);
		req.DateTo = DateTimeHelper.SwitchToUtc(prop.Item2);
		req.UpdatePlace(SelectedAdHocAvailableOffice);

		// The Add goes through the collection-changed handler, which validates and checks
		// overlaps.
		CurrentAdHocRequests.Add(req);

		// Once a real request exists, the placeholder entries are removed.
		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		_adhocBrokerService.AddUpdateRequest(req);
		repaintCurrentRequestsContainer();
	}

	public bool IsAddNewOfficeFullDayBookingEnabled
	{
		get
		{
			// Using the field avoids starting the lazy load. With no list loaded, the answer is
			// false.
			if (_currentAdHocRequests == null) return false;

			var officeSelected = SelectedAdHocAvailableOffice != null;
			// Any office or remote request, even a part-day one, blocks a whole-day office.
			// Example: a remote from 13:00 to 17:00 disables this.
			var officeOrRemoteBooked = CurrentAdHocRequests.Any(r => r.RequestType == RequestType.Office || r.RequestType == RequestType.Remote);
			return officeSelected && !officeOrRemoteBooked;

		}
	}

	[RelayCommand]
	public void AddNewOfficeFullDayBooking()
	{
		// The enabled check is also what guarantees _currentAdHocRequests is non-null before the
		// Add below.
		if (SelectedAdHocAvailableOffice == null || SelectedAdHocDate == null || IsAddNewOfficeFullDayBookingEnabled == false) return;

		var placeId = SelectedAdHocAvailableOffice.PlaceId;
		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Office);
		req.PlaceId = placeId;
		// No start or end is set here; a whole-day request keeps the times given by CreateNew.
		req.IsWholeDayRequest = true;
		req.UpdatePlace(SelectedAdHocAvailableOffice);

		_currentAdHocRequests.Add(req);

		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		_adhocBrokerService.AddUpdateRequest(req);
		repaintCurrentRequestsContainer();
	}

	public bool IsAddNewParkingPartialDayBookingEnabled
	{
		get
		{
			// Only a whole-day parking blocks another part-day parking. Office and remote requests
			// do not matter here.
			var parkingSelected = SelectedAdHocAvailableParking != null && _currentAdHocRequests != null;
			var wholeDayParkingBooked = _currentAdHocRequests?.Any(r => r.RequestType == RequestType.Parking && r.IsWholeDayRequest) == true;
			return parkingSelected && !wholeDayParkingBooked;
		}
	}

	[RelayCommand]
	public void AddNewParkingPartialDayBooking()
	{
		if (SelectedAdHocAvailableParking == null || SelectedAdHocDate == null || IsAddNewParkingPartialDayBookingEnabled == false) return;

		// The gap is computed only against existing parking requests, so a new parking may share
		// its times with an office request.
		var prop = DateTimeHelper.ProposeGapForNewPartialDayRequest(DisplayCurrentAdHocRequests
			.Where(r => r.RequestType == RequestType.Parking).ToList(), SelectedAdHocDate.Value);

		if (prop == null) return; // it was not possible to propose a gap

		var placeId = SelectedAdHocAvailableParking.PlaceId;
		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Parking);

		req.PlaceId = placeId;
		// The licence plate comes from the last parking booking, and SaveAdHocChanges refuses
		// parkings whose plate is empty.
		req.LicencePlate = AdHocDefaultLicensePlate;
		req.DateFrom = DateTimeHelper.SwitchToUtc(prop.Item1);
		req.DateTo = DateTimeHelper.SwitchToUtc(prop.Item2);
		req.UpdatePlace(SelectedAdHocAvailableParking);

		_currentAdHocRequests.Add(req);

		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		_adhocBrokerService.AddUpdateRequest(req);
		repaintCurrentRequestsContainer();
	}

	public bool IsAddNewParkingFullDayBookingEnabled
	{
		get
		{
			if (_currentAdHocRequests == null) return false;

			var parkingSelected = SelectedAdHocAvailableParking != null;
			// Any parking request, even a part-day one, blocks a whole-day parking.
			var parkingBooked = _currentAdHocRequests.Any(r => r.RequestType == RequestType.Parking);
			return parkingSelected && !parkingBooked;
		}
	}

	[RelayCommand]
	public void AddNewParkingFullDayBooking()
	{
		if (SelectedAdHocAvailableParking == null || SelectedAdHocDate == null || IsAddNewParkingFullDayBookingEnabled == false) return;

		var placeId = SelectedAdHocAvailableParking.PlaceId;
		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Parking);

		req.PlaceId = placeId;
		req.IsWholeDayRequest = true;
		// Like the part-day parking, it takes the default licence plate, which the save checks.
		req.LicencePlate = AdHocDefaultLicensePlate;
		req.UpdatePlace(SelectedAdHocAvailableParking);

		_currentAdHocRequests.Add(req);

		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		_adhocBrokerService.AddUpdateRequest(req);
		repaintCurrentRequestsContainer();
	}

	public bool IsAddNewRemotePartialDayBookingEnabled
	{
		// Blocked only by a whole-day office or remote. While the list is not loaded, the getter's
		// empty collection makes this true and also starts the lazy load.
		get { return (CurrentAdHocRequests?.Any(r => (r.RequestType == RequestType.Office || r.RequestType == RequestType.Remote) && r.IsWholeDayRequest) == true) == false; }
	}

	[RelayCommand]
	public void AddNewRemotePartialDayBooking()
	{
		if (SelectedAdHocDate == null || IsAddNewRemotePartialDayBookingEnabled == false) return;

		// The gap is checked against parking, office and remote requests, so a new remote avoids
		// every other booking's time.
		var prop = DateTimeHelper.ProposeGapForNewPartialDayRequest(DisplayCurrentAdHocRequests
			.Where(r => r.RequestType is RequestType.Parking or RequestType.Office or RequestType.Remote).ToList(), SelectedAdHocDate.Value);

		if (prop == null) return;

		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Remote);
		req.DateFrom = DateTimeHelper.SwitchToUtc(prop.Item1);
		req.DateTo = DateTimeHelper.SwitchToUtc(prop.Item2);
		// Needs RemoteLocations to be loaded, since Result is read without a null check. The
		// defaults fill location and description, which the save requires.
		req.RemotePlaces = RemoteLocations.Result;
		req.RemotePlaceCode = AdHocDefaultRemoteLoc;
		req.InfoRow2 = AdHocDefaultRemoteDesc;

		_currentAdHocRequests.Add(req);
		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		repaintCurrentRequestsContainer();
	}

	public bool IsAddNewRemoteFullDayBookingEnabled
	{
		get
		{
			if (_currentAdHocRequests == null) return false;

			// Any office or remote request blocks a whole-day remote, just as for a whole-day
			// office.
			var officeOrRemoteBooked = CurrentAdHocRequests.Any(r => r.RequestType == RequestType.Office || r.RequestType == RequestType.Remote);
			return !officeOrRemoteBooked;

		}
	}

	[RelayCommand]
	public void AddNewRemoteFullDayBooking()
	{
		if (SelectedAdHocDate == null || IsAddNewRemoteFullDayBookingEnabled == false) return;

		// Starts with the default remote location and description, like the part-day variant.
		var req = AdHocRequestDo.CreateNew(SelectedAdHocDate.Value, RequestType.Remote);
		req.IsWholeDayRequest = true;
		req.RemotePlaces = RemoteLocations.Result;
		req.RemotePlaceCode = AdHocDefaultRemoteLoc;
		req.InfoRow2 = AdHocDefaultRemoteDesc;

		_currentAdHocRequests.Add(req);

		removeNonRequestsItems();

		//autoselect newly added item
		SelectedAdHocRequest = req;

		repaintCurrentRequestsContainer();
	}

	/// <summary>
	/// Named like the repository's own property, so the handler's nameof comparison matches the
	/// event it receives.
	/// </summary>
	public GarreRex.API.DataModels.Remotes.RemoteTypeCollectionDto RemoteLocations => _remoteLocationRepository.RemoteLocations;

	private void registerLocationRepositoryPropertyChanged()
	{
		_remoteLocationRepository.PropertyChanged +=
			(s, e) =>
			{
				if (e.PropertyName == nameof(RemoteLocations))
				{
					OnPropertyChanged(nameof(RemoteLocations));
					// New remote locations also rebuild the time slots.
					countryTimeChanged();
				}

				if (e.PropertyName == nameof(_remoteLocationRepository.CountryInfo))
				{
					// The country's AllowedHourSplit becomes the slot step, falling back to 10
					// when there is no country info or no value.
					SplitHourTime = _remoteLocationRepository.CountryInfo?.AllowedHourSplit ?? 10;
					// The setter rebuilds the slots only when the step changes, so this call also
					// covers an unchanged step, for example a new date range.
					countryTimeChanged();
				}
			};

		// Runs once at construction, so SplitHours exists before any event arrives.
		countryTimeChanged();
	}

	/// <summary>
	/// Clones of the requests, taken each time the current collection is replaced. Undo copies
	/// Changed items back from it by Id, and undoHolidayEventItem re-adds holidays from it.
	/// </summary>
	private ObservableCollection<IRequestItem> _originalAdHocRequests = new();

	public RealObservableCollection<IRequestItem> CurrentAdHocRequests
	{
		get
		{
			// Once a list is set, it is returned as is, and later reads never reload it.
			if (_currentAdHocRequests != null) return _currentAdHocRequests;

			if (CurrentAdHocRequestsLoading == false)
			{
				// donačítanieurobíasync task, aby to nezdržiavalo viac
				// a taktiež aby to len raz spustilo donačítanie ak ho je treba spustiť
				// pretože potom hneď nastavim CurrentAdHocRequestsLoading = true;
				// a tak by to pred koncom LoadAdHocRequests() znovu zavolalo
				_ = Task.Run(async () =>
				{
					await LoadAdHocRequests();
				});
			}

			// The empty collection is not stored, so each read gets a new instance, and anything
			// added to it is not kept.
			return new RealObservableCollection<IRequestItem>(); //new collection cause empty one could freeze the binding on the application
		}
		set
		{
			// The value must not be null: it is cloned and subscribed to right away.
			_currentAdHocRequests = value;
			_originalAdHocRequests = clone(_currentAdHocRequests);

			// The handler is attached to each new collection, so edits made through the UI trigger
			// validation, broker registration and overlap checks.
			_currentAdHocRequests.CollectionChanged += _currentAdHocRequests_CollectionChanged;
			OnPropertyChanged(nameof(CurrentAdHocRequests));
			OnPropertyChanged(nameof(IsAddNewOfficeFullDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewOfficePartialDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewParkingPartialDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewRemoteFullDayBookingEnabled));
			OnPropertyChanged(nameof(IsAddNewRemotePartialDayBookingEnabled));
			OnPropertyChanged(nameof(CanMakeWholeDayOfficeRemoteRequests));
			OnPropertyChanged(nameof(CanMakeWholeDayParkingRequests));
			OnPropertyChanged(nameof(DisplayCurrentAdHocRequests));
		}
	}

	/// <summary>
	/// Null until the first load finishes. Most checks read this field directly instead of the
	/// property, so they do not start the lazy load.
	/// </summary>
	private RealObservableCollection<IRequestItem> _currentAdHocRequests;
	public RealObservableCollection<IRequestItem> DisplayCurrentAdHocRequests
	{
		get
		{
			if (_currentAdHocRequests == null)
			{
				// donačítanieurobíasync task, aby to nezdržiavalo viac
				// a taktiež aby to len raz spustilo donačítanie ak ho je treba spustiť
				// pretože potom hneď nastavim CurrentAdHocRequestsLoading = true;
				// a tak by to pred koncom LoadAdHocRequests() znovu zavolalo
				if (CurrentAdHocRequestsLoading == false)
				{
					_ = Task.Run(async () =>
					{
						await LoadAdHocRequests();
					});
				}

				return new RealObservableCollection<IRequestItem>(); //new collection cause empty one could freeze the binding on the application
			}

			// Placeholder entries of type None are shown only when no real request exists.
			// Example: [None, Office] shows [Office], while [None] alone shows [None].
			var containsNoNoneType = _currentAdHocRequests.Any(r => r.RequestType != RequestType.None);

			// A new filtered copy is built on each read, with Deleted-state items hidden and
			// sorted by start. Changes to the copy do not reach CurrentAdHocRequests.
			return new RealObservableCollection<IRequestItem>(
				_currentAdHocRequests.Where(r => r.State != AdHocRequestState.Deleted && (r.RequestType is not RequestType.None || !containsNoNoneType))
				.OrderBy(r => r.DateFrom));
		}

	}



	/// <summary>
	/// Raises every list-derived flag after a change. Bindings re-reading IsAdHocSaveEnabled also
	/// refresh the save command, because that getter notifies it.
	/// </summary>
	private void repaintCurrentRequestsContainer()
	{
		OnPropertyChanged(nameof(DateTimeSelectorEnabled));
		OnPropertyChanged(nameof(CurrentAdHocRequests));
		OnPropertyChanged(nameof(DisplayCurrentAdHocRequests));
		OnPropertyChanged(nameof(IsAddNewOfficeFullDayBookingEnabled));
		OnPropertyChanged(nameof(IsAddNewOfficePartialDayBookingEnabled));
		OnPropertyChanged(nameof(IsAddNewParkingPartialDayBookingEnabled));
		OnPropertyChanged(nameof(IsAddNewRemoteFullDayBookingEnabled));
		OnPropertyChanged(nameof(IsAddNewRemotePartialDayBookingEnabled));
		OnPropertyChanged(nameof(IsAdHocSaveEnabled));
	}

	private void _currentAdHocRequests_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		var toBeChecked = new List<AdHocRequestDo>();

		// pokud je zmenen samotny item (napr. terminy), nemozem zistit, ze se zmenil item v konkretnim indexu
		// a flag IsChanged potom zustane nastaven na false
		if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace && e.NewItems is not null)
		{
			// we need to re-validate requests
			// if one or more items has error we cant't save
			validateCurrentAdHocRequests();

			foreach (var item in e.NewItems)
			{
				// Placeholders are skipped, so they are neither registered with the broker nor
				// checked for overlap.
				if (item is AdHocRequestDo docItem && docItem.RequestType != RequestType.None)
				{
					toBeChecked.Add(docItem);
					// add to the adhoc request service on the new item only
					_adhocBrokerService.AddUpdateRequest(docItem);
				}
			}

		}
		if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems is not null)
		{
			// we need to re-validate requests
			// if one or more items has error we cant't save
			validateCurrentAdHocRequests();

			foreach (var item in e.NewItems)
			{
				if ((item is AdHocRequestDo docItem && docItem.RequestType != RequestType.None))
				{
					toBeChecked.Add(docItem);
					_adhocBrokerService.AddUpdateRequest(docItem);
				}
			}

		}

		// The repaint runs for every action, removals included.
		repaintCurrentRequestsContainer();

		// The overlap check runs in the background, and its results come back through the main
		// thread.
		_ = Task.Run(async () =>
		{
			await checkForOverlaping(toBeChecked);
		});
	}

	private async Task checkForOverlaping(IEnumerable<AdHocRequestDo> requests)
	{
		foreach (var req in requests)
		{
			// Each request is checked against the whole current list.
			if (CurrentAdHocRequests.AreAtSameTime(req))
			{
				//it overlaps
				MainThread.BeginInvokeOnMainThread(() =>
				{
					//update ui
					req.ErrorTemp = localization.requestsAtSameTime;
					// A temporary error makes IsAdHocSaveEnabled false, so overlapping requests
					// block saving.
					OnPropertyChanged(nameof(IsAdHocSaveEnabled));
				});

			}
			else if (req.ErrorTemp == localization.requestsAtSameTime)
			{
				//clean temp error
				MainThread.BeginInvokeOnMainThread(() =>
				{
					//update ui
					req.ErrorTemp = string.Empty;
					OnPropertyChanged(nameof(IsAdHocSaveEnabled));
				});
			}
		}
	}

	/// <summary>
	/// Computes nothing itself. It raises the change-related flags, and their getters recompute the
	/// state when bindings read them.
	/// </summary>
	private void validateCurrentAdHocRequests()
	{
		OnPropertyChanged(nameof(DateTimeSelectorEnabled));
		OnPropertyChanged(nameof(AreNoChangesInAdHocRequests));
		OnPropertyChanged(nameof(AreAnyChangesInAdHocRequests));
		OnPropertyChanged(nameof(IsAdHocUndoEnabled));
		OnPropertyChanged(nameof(IsAdHocDeleteEnabled));
		OnPropertyChanged(nameof(IsAdHocSaveEnabled));
	}

	private void removeNonRequestsItems()
	{
		var placeholders = CurrentAdHocRequests.Where(r => r.RequestType == RequestType.None).ToList();
		var otherRequestsAvailable = CurrentAdHocRequests.Where(r => r.RequestType != RequestType.None).ToList();
		// Placeholders are removed only when at least one real request remains. Example: [None,
		// Parking] becomes [Parking], while [None] is left alone.
		if (placeholders.Count > 0 && otherRequestsAvailable.Count > 0)
		{
			foreach (var rem in placeholders)
			{
				try
				{
					// Each Remove raises CollectionChanged, which repaints the views.
					CurrentAdHocRequests.Remove(rem);
				}
				catch (Exception ex) { Console.WriteLine(ex); } // just swallow an exception
			}
			OnPropertyChanged(nameof(CurrentAdHocRequests));
		}
	}

	public bool AdHocOfficeDetailEnabled => SelectedAdHocRequestType == RequestType.Office;
	public bool AdHocRemoteDetailEnabled => SelectedAdHocRequestType == RequestType.Remote;

	private AdHocRequestDo _selectedAdHocRequest;

	public AdHocRequestDo SelectedAdHocRequest
	{
		get
		{
			return _selectedAdHocRequest;
		}
		set
		{
			// Re-picking the current item only re-raises the property from a background task, so
			// the binding re-reads the selection and nothing is re-run.
			if (_selectedAdHocRequest == value)
			{
				_ = Task.Run(() =>
				{
					OnPropertyChanged(nameof(SelectedAdHocRequest));
				});

				return;
			}
			else if (value != null && value.RequestType == RequestType.None)
			{
				_ = Task.Run(() =>
				{
					OnPropertyChanged(nameof(SelectedAdHocRequest));
				});

				return;
			}

			_selectedAdHocRequest = value;

			// goto to the first form
			if (_selectedAdHocRequest != null && NavigateToItemAction != null)
			{
				NavigateToItemAction?.Invoke(_selectedAdHocRequest);
			}

			OnPropertyChanged(nameof(SelectedAdHocRequestType));
			OnPropertyChanged(nameof(SelectedAdHocRequest));
			OnPropertyChanged(nameof(CanMakeWholeDayOfficeRemoteRequests));
			OnPropertyChanged(nameof(CanMakeWholeDayParkingRequests));
			// Sets the free-place selection to the request's own place. Because the PlaceIds then
			// match, the request is not moved to another place.
			evaluateAdHocFreeOfficeParkingPlaceSelection();
			OnPropertyChanged(nameof(AdHocOfficeDetailEnabled));
			OnPropertyChanged(nameof(AdHocRemoteDetailEnabled));
			OnPropertyChanged(nameof(SelectedAdHocOfficeRequest));
			OnPropertyChanged(nameof(SelectedAdHocRemoteRequest));
			OnPropertyChanged(nameof(SelectedAdHocParkingRequest));
			OnPropertyChanged(nameof(AreAnyAdHocRequestsItemsSelected));

			OnPropertyChanged(nameof(IsAdHocUndoEnabled));
			OnPropertyChanged(nameof(IsAdHocDeleteEnabled));

			// Navigates to the edit part matching the new item's type.
			evaluateDisplayingOfEditPart();
		}
	}

	public AdHocRequestDo SelectedAdHocOfficeRequest
	{
		get
		{
			// These three accessors give the selection only when it has their type, and null
			// otherwise, so each detail form binds just to its own kind.
			if (SelectedAdHocRequestType != RequestType.Office) return null;
			return SelectedAdHocRequest;
		}
	}
	public AdHocRequestDo SelectedAdHocRemoteRequest
	{
		get
		{
			if (SelectedAdHocRequestType != RequestType.Remote) return null;
			return SelectedAdHocRequest;
		}
	}
	public AdHocRequestDo SelectedAdHocParkingRequest
	{
		get
		{
			if (SelectedAdHocRequestType != RequestType.Parking) return null;
			return SelectedAdHocRequest;
		}
	}
	public RequestType SelectedAdHocRequestType => SelectedAdHocRequest?.RequestType ?? RequestType.None;

	/// <summary>
	/// True while at most one office or remote request exists. Example: one office plus one remote
	/// gives 2, which makes it false. Reading it may start the lazy load.
	/// </summary>
	public bool CanMakeWholeDayOfficeRemoteRequests => CurrentAdHocRequests.Count(r => r.RequestType == RequestType.Office || r.RequestType == RequestType.Remote) <= 1;
	public bool CanMakeWholeDayParkingRequests => CurrentAdHocRequests.Count(r => r.RequestType == RequestType.Parking) <= 1;

	public bool AreAnyAdHocRequestsItemsSelected => SelectedAdHocRequest != null;

	private void evaluateAdHocFreeOfficeParkingPlaceSelection()
	{
		// An office request selects its place from the current free offices and clears the parking
		// choice.
		if (SelectedAdHocRequest?.PlaceId is { Length: > 0 } && SelectedAdHocRequest.RequestType == RequestType.Office)
		{
			// When the request's place is not in the free list, the selection becomes null.
			SelectedAdHocAvailableOffice = AdHocAvailableOffices?.FirstOrDefault(r => r.PlaceId == SelectedAdHocRequest.PlaceId);
			SelectedAdHocAvailableParking = null;
		}
		else if (SelectedAdHocRequest?.PlaceId is { Length: > 0 } && SelectedAdHocRequest.RequestType == RequestType.Parking)
		{
			SelectedAdHocAvailableParking = AdHocAvailableParkingPlaces?.FirstOrDefault(r => r.PlaceId == SelectedAdHocRequest.PlaceId);
			SelectedAdHocAvailableOffice = null;
		}
		else
		{
			// Remote requests, requests without a place and an empty selection all clear both
			// free-place choices.
			SelectedAdHocAvailableOffice = null;
			SelectedAdHocAvailableParking = null;
			return;
		}
	}

	/// <summary>
	/// Any item whose state is not None, or any pending deletion, counts as a change. While the
	/// list is not loaded, the result is false.
	/// </summary>
	public bool AreAnyChangesInAdHocRequests => _currentAdHocRequests != null && (_currentAdHocRequests.Any(r => r.State != AdHocRequestState.None) || _deletedItems.Count > 0);

	public bool AreNoChangesInAdHocRequests => !AreAnyChangesInAdHocRequests;

	private static ObservableCollection<IRequestItem> clone(ObservableCollection<IRequestItem> currentAdHocRequests)
	{
		var res = new ObservableCollection<IRequestItem>();
		// Only AdHocRequestDo items are cloned; nulls and other IRequestItem types are left out of
		// the snapshot.
		foreach (var item in currentAdHocRequests.Where(r => r != null).OfType<AdHocRequestDo>())
		{
			res.Add(item.Clone() as IRequestItem);
		}
		return res;
	}


	[RelayCommand]
	private async Task LoadAdHocRequests()
	{
		// Unsaved edits are kept: no reload happens, and only the loading flag is pulsed.
		if (AreAnyChangesInAdHocRequests)
		{
			// ukáž loading je tu aby se nastavilo CurrentAdHocRequestsLoading = true a binding aby se upravil na view
			CurrentAdHocRequestsLoading = true;
			// musím dát delay, aby tomu dal tohle proležet
			await Task.Delay(100);
			CurrentAdHocRequestsLoading = false;
			return;
		}

		if (SelectedAdHocDate != null)
		{
			CurrentAdHocRequestsLoading = true;
			// uživatel kliknul na LoadAdHocRequestsCommand, protože je tu nově vybrané datum  
			// donačítáme toto nové
			await loadAdHocRequestsFor((DateTime)SelectedAdHocDate);

			CurrentAdHocRequestsLoading = false;

		}
		else
		{
			CurrentAdHocRequestsLoading = true;
			await Task.Delay(100);
			CurrentAdHocRequestsLoading = false;
			// With no date, the list becomes an empty collection, which also resets the undo
			// snapshot.
			CurrentAdHocRequests = new RealObservableCollection<IRequestItem>(); // cause empty one could freeze the binding on the application
		}
	}

	private void clearAllChanges()
	{
		if (AreAnyChangesInAdHocRequests)
		{
			foreach (var item in _currentAdHocRequests)
			{
				if (item is not AdHocRequestDo aitem) continue;
				// Resets each request's change state, so AreAnyChangesInAdHocRequests turns false
				// and the next LoadAdHocRequests is not blocked.
				aitem.ResetState();
				// just released changed ones, new ones have no id
				if (item.Id is not null)
				{
					_adhocBrokerService.AddReleaseUpdateRequest(aitem);
				}
			}
		}

		// release dirty flag also for deleted items
		_deletedItems.ForEach(item =>
		{
			if (item is AdHocRequestDo itemAux)
			{
				_adhocBrokerService.AddReleaseUpdateRequest(itemAux);
			}
		});
		_deletedItems.Clear();
	}



	public bool IsAdHocSaveEnabled
	{
		get
		{
			var listLoaded = _currentAdHocRequests != null;
			// Placeholders are ignored here, so a list holding only a None entry has nothing to
			// save.
			var hasChangedRequest = _currentAdHocRequests?.Any(r => r != null && r.RequestType != RequestType.None && r.State != AdHocRequestState.None) == true;
			var hasDeletedItems = _deletedItems.Any();
			var areQueueEMpty = _adhocBrokerService.IsUpdateRequestsQueueEmpty;
			var noTempErrors = _currentAdHocRequests?.All(r => r.IsErrorTemp == false) == true;
			// Example: one Changed office, an empty broker queue and no overlap give true, while
			// an overlap error on any item gives false.
			var res = listLoaded && (hasChangedRequest || hasDeletedItems) && areQueueEMpty && noTempErrors;
			// The result is cached for canExecuteSaveAdHocChanges. The command's state changes
			// only when this getter is read.
			_canExecuteSaveAdHocChanges = res;
			SaveAdHocChangesCommand.NotifyCanExecuteChanged(); // re-evaluate the :ICommand
			return res;
		}
	}

	public bool IsSaving => _isSaving;

	private bool _isSaving = false;
	private bool _canExecuteSaveAdHocChanges = false;

	private bool canExecuteSaveAdHocChanges()
	{
		// The save command is disabled while a save is running, whatever the cached value says.
		if (_isSaving) return false;

		return _canExecuteSaveAdHocChanges;
	}



	[RelayCommand(CanExecute = nameof(canExecuteSaveAdHocChanges))]
	public async Task SaveAdHocChanges()
	{
		_loggingRepo.LogInfo($"SaveAdHocChanges starting.");
		var saveItem = new SaveRequestsInputDto();

		// Parkings, remotes and offices are collected first, then deletions. Each fill always
		// assigns a list, so the checks below never see null.
		fillParkingsToChange(saveItem);

		fillRemoteWorks(saveItem);

		fillOfficePlannings(saveItem);

		fillForDeletion(saveItem);

		saveItem.ExtraTimes = new List<SaveExtraTimesDto>();

		// When nothing is to be saved, the method still re-raises the validation flags before
		// returning.
		if (!saveItem.HasAnyRecords())
		{
			_loggingRepo.LogInfo($"SaveAdHocChanges leaving, no data to save.", LoggingDataType.Warning);
			// muset dat delay, aby se nezobrazil loading moc rychle
			await Task.Delay(100);
			// if user has only the one See record, we need to validate the request
			// which was not done while updating items cause "noneness" check  
			await Task.Run(validateCurrentAdHocRequests);
			return;
		}

		// This check and the two below each stop before anything is sent, showing what is missing.
		var emptyLicencePlate = saveItem.EmployeeParkings.Any(x => string.IsNullOrEmpty(x.LicensePlate));
		if (emptyLicencePlate)
		{
			await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, localization.noLicencePlate);
			_loggingRepo.LogInfo($"SaveAdHocChanges leaving, missing licence plate", LoggingDataType.Warning);
			return;
		}

		var emptyRemoteLocation = saveItem.RemotesWorks.Any(x => string.IsNullOrEmpty(x.Location));
		if (emptyRemoteLocation)
		{
			await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, localization.noRemoteLocation);
			_loggingRepo.LogInfo($"SaveAdHocChanges leaving, missing remote location", LoggingDataType.Warning);
			return;
		}

		var emptyRemoteDescription = saveItem.RemotesWorks.Any(x => string.IsNullOrEmpty(x.Description));
		if (emptyRemoteDescription)
		{
			await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, localization.noRemoteDescription);
			_loggingRepo.LogInfo($"SaveAdHocChanges leaving, missing remote description", LoggingDataType.Warning);
			return;
		}

		_loggingRepo.LogInfo($"SaveAdHocChanges calling SaveAdHocChangesAsync. Records to save: {saveItem.CountRecords()}");
		// The flag is set only after validation, so failed checks never show the saving indicator.
		_isSaving = true;
		OnPropertyChanged(nameof(IsSaving));
		OnPropertyChanged(nameof(ShowAdhocLoading));
		try
		{
			await _finalBookingService.SaveAdHocChanges(saveItem);
			_loggingRepo.LogInfo($"SaveAdHocChanges leaving, data saved.", LoggingDataType.Info);
			// Change state must be cleared before reloading, because LoadAdHocRequests refuses to
			// reload while changes exist.
			clearAllChanges();
			await LoadAdHocRequests();
			_loggingRepo.LogInfo($"SaveAdHocChanges reload saved data.", LoggingDataType.Info);
			await Task.Run(validateCurrentAdHocRequests);
			// Also reloads the app data repository's requests, so other screens see the saved
			// data.
			await Task.Run(() => _appDataRepository.LoadRequestsForWhereISit_refactor());
		}
		catch (BusinessLayerException ex)
		{
			_loggingRepo.LogInfo($"SaveAdHocChanges Error by saving.", ex.Message, LoggingDataType.Error);
			// A business error shows the server's message as it is. Any other error shows the
			// generic text.
			await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, ex.Message);
		}
		catch (Exception ex)
		{
			_loggingRepo.LogInfo($"SaveAdHocChanges Error by saving.", ex.Message, LoggingDataType.Error);
			await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, localization.SaveBookingErrorText);
		}
		finally
		{
			// Runs on every path, so the save button is re-evaluated after a failure as well.
			_isSaving = false;
			OnPropertyChanged(nameof(IsSaving));
			OnPropertyChanged(nameof(IsAdHocSaveEnabled));
			OnPropertyChanged(nameof(ShowAdhocLoading));
		}
	}

	private void fillForDeletion(SaveRequestsInputDto saveItem)
	{
		// Each deleted item is sent with its Id and a type code derived from its RequestType.
		if (_deletedItems.Any()) saveItem.RecordsToDelete = _deletedItems.Select(r => new SaveRecordsToDeleteDto { Id = r.Id, Type = r.RequestType.ToRequestTypeCode() }).ToList();
		else saveItem.RecordsToDelete = new List<SaveRecordsToDeleteDto>();
	}

	private void fillOfficePlannings(SaveRequestsInputDto saveItem)
	{
		// Only items in a state other than None and Deleted are sent. New items have no Id yet, so
		// the server can tell them apart from updates.
		var officePlannings = _currentAdHocRequests?.Where(r => r.RequestType is RequestType.Office && r.State != AdHocRequestState.None && r.State != AdHocRequestState.Deleted)
			.Cast<AdHocRequestDo>().ToList();
		if (officePlannings?.Any() == true)
		{
			saveItem.OfficePlannings = officePlannings.Select(r => new SaveBookingsTDto
			{
				Id = r.Id,
				DateFrom = r.DateFrom,
				DateTo = r.DateTo,
				PlaceId = r.PlaceId,
				BusinessTrip = r.IsBusinessTrip,
			}).ToList();
		}
		else
		{
			saveItem.OfficePlannings = new List<SaveBookingsTDto>();
		}
	}

	private void fillRemoteWorks(SaveRequestsInputDto saveItem)
	{
		var remoteWorks = _currentAdHocRequests?.Where(r => r.RequestType is RequestType.Remote && r.State != AdHocRequestState.None && r.State != AdHocRequestState.Deleted)
			.Cast<AdHocRequestDo>().ToList();
		if (remoteWorks?.Any() == true)
		{
			// For remote work, Description is taken from InfoRow2 and Location from
			// RemotePlaceCode, which are the fields the save checks for emptiness.
			saveItem.RemotesWorks = remoteWorks.Select(r => new SaveRemotesTDto
			{
				Id = r.Id,
				BusinessTrip = r.IsBusinessTrip,
				DateFrom = r.DateFrom,
				DateTo = r.DateTo,
				Description = r.InfoRow2,
				Location = r.RemotePlaceCode,
			}).ToList();
		}
		else
		{
			saveItem.RemotesWorks = new List<SaveRemotesTDto>();
		}
	}

	private void fillParkingsToChange(SaveRequestsInputDto saveItem)
	{
		var employeeParkings = _currentAdHocRequests?.Where(r => r.RequestType is RequestType.Parking && r.State != AdHocRequestState.None && r.State != AdHocRequestState.Deleted)
			.Cast<AdHocRequestDo>().ToList();
		if (employeeParkings?.Any() == true)
		{
			// The licence plate is copied per request, so SaveAdHocChanges can reject any parking
			// without one.
			saveItem.EmployeeParkings = employeeParkings.Select(r => new SaveParkingsTEmployeeDto
			{
				Id = r.Id,
				DateFrom = r.DateFrom,
				DateTo = r.DateTo,
				LicensePlate = r.LicencePlate,
				PlaceId = r.PlaceId,
			}).ToList();
		}
		else
		{
			saveItem.EmployeeParkings = new List<SaveParkingsTEmployeeDto>();
		}
	}

	#region ADHOC-STATE

	public bool IsSelectedOP => _adhocSelectedType == BookingType.OP;
	public bool IsSelectedPA => _adhocSelectedType == BookingType.PA;
	public bool IsSelectedHO => _adhocSelectedType == BookingType.HO;
	public bool IsNotSelectedHO => !IsSelectedHO;

	/// <summary>
	/// Re-raises the four mode flags after _adhocSelectedType changes.
	/// </summary>
	public void NotifyPropertiesOfAdHocStateChanged()
	{
		OnPropertyChanged(nameof(IsSelectedOP));
		OnPropertyChanged(nameof(IsSelectedPA));
		OnPropertyChanged(nameof(IsSelectedHO));
		OnPropertyChanged(nameof(IsNotSelectedHO));
	}

	[RelayCommand]
	public async Task SelectOfficePlaces()
	{
		// No await inside, so each of these commands completes synchronously.
		_adhocSelectedType = BookingType.OP;
		NotifyPropertiesOfAdHocStateChanged();
	}

	[RelayCommand]
	public async Task SelectParkingPlaces()
	{
		_adhocSelectedType = BookingType.PA;
		NotifyPropertiesOfAdHocStateChanged();
	}

	[RelayCommand]
	public async Task SelectHO()
	{
		_adhocSelectedType = BookingType.HO;
		NotifyPropertiesOfAdHocStateChanged();
	}

	#endregion ADHOC-STATE

	public bool IsAdHocUndoEnabled
	{
		get
		{
			// With a selection, undo is offered only when that item has changes; without one, it
			// is offered when anything changed.
			if (SelectedAdHocRequest != null)
			{
				return SelectedAdHocRequest.State != AdHocRequestState.None;
			}
			else
			{
				return AreAnyChangesInAdHocRequests == true;
			}
		}
	}

	[RelayCommand]
	private void UndoAdHocChanges()
	{
		// Does nothing when there are no changes.
		if (AreAnyChangesInAdHocRequests)
		{
			if (SelectedAdHocRequest != null)
			{
				undoRequestItem(SelectedAdHocRequest);
				// Runs after the item undo, because undoing a New item may leave the list empty,
				// and then holidays are restored.
				undoHolidayEventItem();
				if (SelectedAdHocRequest != null)
				{
					SelectedAdHocRequest.UpdateUI();
				}
			}
			else
			{
				// Without a selection, everything is undone, including pending deletions.
				undoAllItems();
				undoHolidayEventItem();
			}

			// Re-syncs the free-place selection, because an undone item may have changed its place
			// back.
			evaluateAdHocFreeOfficeParkingPlaceSelection();
			OnPropertyChanged(nameof(SelectedAdHocRequest));
			OnPropertyChanged(nameof(CurrentAdHocRequests));
			OnPropertyChanged(nameof(SelectedAdHocDate));
			OnPropertyChanged(nameof(IsAdHocSaveEnabled));
		}
	}

	private void undoRequestItem(AdHocRequestDo item)
	{
		if (item != null && item.State != AdHocRequestState.None)
		{
			// A New item never existed on the server, so undoing it removes it from the list.
			if (item.State == AdHocRequestState.New)
			{
				CurrentAdHocRequests.Remove(item);
			}
			else if (item.State == AdHocRequestState.Changed)
			{
				var itemId = item.Id;
				// A Changed item gets its values back from the snapshot clone with the same Id.
				// With no match, it stays Changed.
				var oriItem = _originalAdHocRequests.OfType<AdHocRequestDo>().FirstOrDefault(r => r.Id == itemId);
				if (oriItem != null)
				{
					item.Update(oriItem);
					item.State = AdHocRequestState.None;
				}
			}
			// Every undone item is released in the broker, whatever its state was.
			_adhocBrokerService.AddReleaseUpdateRequest(item);
		}
	}

	private void undoAllItems()
	{
		if (_currentAdHocRequests != null)
		{
			// The loop runs over a copy, because undoRequestItem removes New items from the
			// collection during the loop.
			foreach (var item in _currentAdHocRequests.OfType<AdHocRequestDo>().ToList())
			{
				if (item.State is AdHocRequestState.Changed or AdHocRequestState.New)
				{
					undoRequestItem(item);
				}
				// remote is special cause we dont want eddit remote only once cause on the update a new remote id is always generated
				if (item.RequestType != RequestType.Remote)
				{
					_adhocBrokerService.AddReleaseUpdateRequest(item);
				}
			}

			// Restores deleted items last, which re-adds them through CollectionChanged.
			undoAllDeletedItems();
		}
	}

	private void undoHolidayEventItem()
	{
		// Acts only when the list ended up empty. Holiday entries from the snapshot are then added
		// back.
		if (CurrentAdHocRequests.Count == 0)
		{
			if (_originalAdHocRequests.Any(r => r.IsHolidays))
			{
				foreach (var item in _originalAdHocRequests.OfType<AdHocRequestDo>().Where(r => r.IsHolidays).ToList())
				{
					// A clone is added so the snapshot itself stays unchanged for later undos.
					var holiday = item.Clone() as AdHocRequestDo;
					CurrentAdHocRequests.Add(holiday);
				}
			}
		}
	}

	#region UserInfoRepository

	public UserAppInfo UserInfo => _userInfoRepository.UserInfo;

	public bool CanUserBookParkingPlace => _userInfoRepository.CanUserBookParkingPlace;

	private void registerUserInfoRepositoryPropertyChanged()
	{
		_userInfoRepository.PropertyChanged +=
			(s, e) =>
			{
				// Re-raises only the two properties that share names with the user info
				// repository; other changes are ignored.
				switch (e.PropertyName)
				{
					case nameof(UserInfo):
						OnPropertyChanged(nameof(UserInfo));
						break;

					case nameof(CanUserBookParkingPlace):
						OnPropertyChanged(nameof(CanUserBookParkingPlace));
						break;
				}
			};
	}

	#endregion
}
