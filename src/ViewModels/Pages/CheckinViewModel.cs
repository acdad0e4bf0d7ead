/*
 * Takes a desk's place id either from Shell navigation (ApplyQueryAttributes) or from a scanned QR
 * link (QrDetected), then onLoaded_T loads that place and today's requests. The office booking
 * whose place matches is kept in _booking, and the status text is chosen from it. CheckIn sends a
 * check-in for that booking and copies the returned check-in time back onto it. showCheckIn
 * derives CheckedInOnMyPlace, CheckedInReq and CanCheckIn from _booking, so it and CheckIn need a
 * load that found a matching booking first. ScanAgain clears that state and turns the scanner back
 * on.
 */
using System.Web;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.Services;
using GarreRex.API.Services.Interfaces;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;
using ZXing.Net.Maui.Controls;

namespace GarreRex.ViewModels.Pages
{
    /// <summary>
    /// Check-in at a desk: the place id comes from a scanned QR code or from the check-in link's
    /// lower-cased query (placeid); the place is loaded and compared with today's office booking,
    /// which can then be checked in.
    /// </summary>
    public partial class CheckinViewModel : ObservableObject, IQueryAttributable
    {
        private readonly AppDataRepository _appDataRepository;
        private readonly IPlaceService _placeService;

        // Today's office booking on the loaded place, null when the place is not the user's.
        private IRequestItem _booking;

        [ObservableProperty] bool scanQr;
        [ObservableProperty] bool torchOn;
        [ObservableProperty] string placeId;
        [ObservableProperty] bool loaded;
        [ObservableProperty] string placeName;
        [ObservableProperty] bool checkedInOnMyPlace;
        [ObservableProperty] string checkedInReq;
        [ObservableProperty] bool canCheckIn;
        [ObservableProperty] string message;
        [ObservableProperty] bool isItMyPlace;

        public double Width { get; set; }

        public CheckinViewModel(AppDataRepository appDataRepo, IPlaceService placeService)
        {
            _appDataRepository = appDataRepo;
            _placeService = placeService;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only the lower-case key is read; a query without it leaves PlaceId unchanged.
            if (query.TryGetValue("placeid", out var id))
            {
                // A null value gives a null PlaceId, which onLoaded_T treats as nothing to load.
                PlaceId = id?.ToString();
            }
        }

        [RelayCommand]
        public void Appear()
        {
            Message = localization.scanQR;
        }

        /// <summary>
        /// A desk's QR code holds the check-in link, .../checkin?placeId=&lt;id&gt;.
        /// </summary>
        [RelayCommand]
        public async Task QrDetected(BarcodeDetectionEventArgs e)
        {
            // Scanning is switched off as soon as a detection arrives, and only the first result
            // is read.
            ScanQr = false;
            PlaceId = Uri.TryCreate(e?.Results?.FirstOrDefault()?.Value, UriKind.Absolute, out var uri)
                ? HttpUtility.ParseQueryString(uri.Query)["placeid"]
                : null;
            if (string.IsNullOrEmpty(PlaceId))
            {
                Message = localization.invalidQR;
                // Loaded becomes true with no place loaded; ScanAgain is what turns scanning back
                // on.
                Loaded = true;
                return;
            }
            await onLoaded_T();
        }

        /// <summary>
        /// Loads the place of PlaceId and today's office bookings; without a place id the camera
        /// keeps scanning.
        /// </summary>
        public async Task onLoaded_T()
        {
            // An empty id returns before ScanQr or Loaded are touched.
            if (string.IsNullOrEmpty(PlaceId))
            {
                return;
            }
            ScanQr = false;
            Loaded = false;
            Message = localization.scanedQRChecking;

            var office = await _placeService.LoadOfficeAsync(PlaceId);
            if (office == null)
            {
                Message = localization.placeNotFound;
            }
            else
            {
                // Trim drops the joining newline when the second row is empty: rows "Floor 2" and
                // "" give "Floor 2".
                PlaceName = $"{office.ToInfoRow1()}\n{office.ToInfoRow2()}".Trim();
                // A null result counts as no requests, and only office requests are kept.
                var offices = (await _appDataRepository.GetTodayRequest_new() ?? new()).Where(r => r.RequestType == RequestType.Office).ToList();
                // Ids are compared ignoring case, so "a12" matches a booking on "A12".
                _booking = offices.Find(r => string.Equals(r.PlaceId, PlaceId, StringComparison.OrdinalIgnoreCase));
                IsItMyPlace = _booking != null;
                // Three cases in turn: no office booking today; a booking on another place, whose
                // first InfoRow1 is named; or a booking on this place, whose check-in state is
                // then shown.
                if (offices.Count == 0)
                {
                    Message = localization.todayNotOP;
                }
                else if (_booking == null)
                {
                    Message = $"{localization.notYourPlace}. {localization.youBooked} {offices[0].InfoRow1}";
                }
                else
                {
                    Message = $"{localization.scanedQRFound}. {localization.youBooked} {DateUtil.ReqTime(_booking.DateFrom, _booking.DateTo)}";
                    showCheckIn();
                }
            }
            Loaded = true;
        }

        [RelayCommand]
        public async Task CheckIn()
        {
            // Both flags are off while the request runs; showCheckIn recomputes CanCheckIn from
            // the booking afterward, success or not.
            CanCheckIn = false;
            Loaded = false;
            // Copies place, times and business-trip flag from _booking, which must be set by a
            // matching onLoaded_T.
            var req = new BookingRequestDto
            {
                PlaceId = _booking.PlaceId,
                DateFrom = _booking.DateFrom,
                DateTo = _booking.DateTo,
                BusinessTrip = _booking.IsBusinessTrip
            }.ArgMapping();
            // The service shows its own popup on failure and gives null; the booking then stays
            // open for another try.
            var checkedIn = await _appDataRepository.CheckIn_new(req);
            if (checkedIn != null)
            {
                _booking.CheckInDate = checkedIn.CheckInDate;
            }
            showCheckIn();
            Loaded = true;
        }

        [RelayCommand]
        public void ScanAgain()
        {
            // Clears what onLoaded_T and showCheckIn set, except Loaded and CheckedInReq, which
            // keep their last values; TorchOn is left as it is.
            _booking = null;
            PlaceId = null;
            PlaceName = null;
            IsItMyPlace = false;
            CanCheckIn = false;
            CheckedInOnMyPlace = false;
            Message = localization.scanQR;
            ScanQr = true;
        }

        [RelayCommand]
        public void ToggleTorch()
        {
            TorchOn = !TorchOn;
        }

        private void showCheckIn()
        {
            // Check-in is offered only while the booking is not yet checked in; the time shows as
            // hours and minutes, e.g. 08:05.
            CheckedInOnMyPlace = _booking.WasDoneCheckIn;
            CheckedInReq = $"{localization.checkedIn} {_booking.CheckInDate:HH:mm}";
            CanCheckIn = !_booking.WasDoneCheckIn;
        }
    }
}
