using DevExpress.Maui.Controls;
using DevExpress.Maui.Editors;
using GarreRex.API.Services;

namespace GarreRex.Pages.AdHoc;

/// <summary>
/// Quick booking of one day: the day's requests on top, the office, remote and parking parts below.
/// </summary>
public partial class AdhocBookingPage : ContentPage
{
    private readonly AdHocBookingRepository _repo;

    public AdhocBookingPage(AdHocBookingRepository repo)
    {
        _repo = repo;
        BindingContext = repo;

        // The repository calls these from the date setter and on selection. They are set before the
        // XAML is built, because its first bindings may already change the date.
        repo.CloseBottomSheet = () => MainThread.InvokeOnMainThreadAsync(() => DateBottomSheet.Close());
        repo.NavigateToOfficeBooking = () => BottomPart.TabTypeViewComponent.SelectedItemIndex = 0;
        repo.NavigateToRemoteWorking = () => BottomPart.TabTypeViewComponent.SelectedItemIndex = 1;
        repo.NavigateToParking = () => BottomPart.TabTypeViewComponent.SelectedItemIndex = 2;
        repo.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(repo.CanUserBookParkingPlace)) hideParkingIfNotAllowed();
        };

        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _repo.CheckLogin();
        hideParkingIfNotAllowed();
    }

    /// <summary>
    /// Until the user info has loaded the rights are unknown, so the tab stays until they say no.
    /// </summary>
    private void hideParkingIfNotAllowed()
    {
        if (_repo.UserInfo != null && !_repo.CanUserBookParkingPlace)
            MainThread.BeginInvokeOnMainThread(BottomPart.HideParking);
    }

    /// <summary>
    /// Reading IsAdHocSaveEnabled refreshes the Save command's can-execute state, so a button holding
    /// that command would re-read it on every refresh, endlessly; the button runs the command instead.
    /// </summary>
    private void SaveButton_Clicked(object? sender, EventArgs e)
    {
        _repo.SaveAdHocChangesCommand.Execute(null);
    }

    private void DateButton_Clicked(object? sender, EventArgs e)
    {
        DateBottomSheet.State = BottomSheetState.HalfExpanded;
    }

    /// <summary>
    /// Days in the past can't be booked.
    /// </summary>
    private void DXCalendar_DisableDate(object? sender, DisableDateEventArgs e)
    {
        e.IsDisabled = e.Date < DateTime.Today;
    }
}
