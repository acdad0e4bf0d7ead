/*
 * Shows colleagues from a FindColleaguesRepository, which also serves as the binding context, and
 * lets the user pick one colleague and pick a date on a bottom-sheet calendar. Tapping one of that
 * colleague's office bookings opens PlaceMapPage. Selecting a colleague scrolls the list to them,
 * while a long press or the page appearing clears the selection. The repository closes the
 * calendar sheet through a callback that the constructor sets.
 */
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using GarreRex.APP.DataModels.Users;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.Services;
using GarreRex.Controls;
using GarreRex.Pages.Basic;

namespace GarreRex.Pages.ColleaguesLocation;

public partial class ColleaguesLocationPage : OrientedContentPage
{
    public decimal UserSelectorHeight { get; } = 250;

    private readonly FindColleaguesRepository _repository;

    public ColleaguesLocationPage(FindColleaguesRepository repo)
    {
        BindingContext = repo;
        _repository = repo;
            
        InitDisplayManagement();
            
        InitializeComponent();
        
        // This is set after InitializeComponent, because DateBottomSheet only exists once the XAML
        // has loaded. Closing is marshalled to the main thread so the repository can invoke it
        // from any thread.
        _repository.CloseBottomSheeet = () =>
        {
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                DateBottomSheet.Close();                    
            });
        };
    }

    /// <summary>
    /// Builds only the visual tree, with no repository or binding context set.
    /// </summary>
    public ColleaguesLocationPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each read returns a new Command, and running it opens the sheet half expanded.
    /// </summary>
    public Command ShowBottomSheetCalendarCommand
    {
        get
        {
            return new Command(
                () => { DateBottomSheet.State = BottomSheetState.HalfExpanded; });
        }
    }

    /// <summary>
    /// Days before today and days after today plus three months are disabled, and both bounds
    /// themselves stay selectable. AddMonths clamps, so starting on a 31st, the last allowed day is
    /// the final day of a shorter target month.
    /// </summary>
    private void DXCalendar_DisableDate(object? sender, DisableDateEventArgs e)
    {
        if (e.Date < DateTime.Now.Date)
        {
            e.IsDisabled = true;
        }

        if (e.Date > DateTime.Now.Date.AddMonths(3))
        {
            e.IsDisabled = true;
        }
    }

    private void DXCollectionView_OnSelectionChanged(object? sender, CollectionViewSelectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(UserSelectorHeight));
        
        if (e?.AddedItems?.FirstOrDefault() is not UserAppInfoItem item)
        {
            return;
        }

        // IndexOf gives -1 when the item is not in Colleagues, and the handler then stops.
        var position = _repository.Colleagues.IndexOf(item);

        if (position < 0)
        {
            return;
        }

        try
        {
            // Any exception from the handle lookup or scrolling is only written to the console.
            var handle = ColleaguesCollectionView.GetItemHandle(position);
            ColleaguesCollectionView.ScrollTo(handle);
        }
        catch (Exception e1)
        {
            Console.WriteLine(e1.Message);
        }
    }

    private void DXCollectionView_OnLongPress(object sender, CollectionViewGestureEventArgs e)
    {
        _repository.SelectedColleague = null;
        OnPropertyChanged(nameof(UserSelectorHeight));
    }

    /// <summary>
    /// Navigation happens only for office requests and only while a colleague is selected. The
    /// booking's place, its start date and the colleague's mail and id are passed under these keys.
    /// </summary>
    private async void bookingItemTap(object? sender, CollectionViewGestureEventArgs? e)
    {
        if (e?.Item is not IRequestItem item)
        {
            return;
        }

        if (item.RequestType != RequestType.Office)
        {
            return;
        }

        if (_repository.SelectedColleague == null)
        {
            return;
        }

        var navigationParameter = new Dictionary<string, object>
        {
            {"placeId", item.PlaceId},
            {"date", item.DateFrom },
            {"colEmail", _repository.SelectedColleague?.Mail!},
            {"colId", _repository.SelectedColleague?.UserId!}
        };
        
        await AppShell.Current.GoToAsync("PlaceMapPage", navigationParameter);
    }

    private void ColleaguesLocationPage_OnAppearing(object? sender, EventArgs e)
    {
        _repository.SelectedColleague = null;
    }

    private void ColleagueTapped(object? sender, EventArgs e)
    {
    }

    static object LoadEmployeeCardTemplate()
    {
        return new EmployeeCard();
    }

    /// <summary>
    /// Same card as the plain template, but created already marked as selected.
    /// </summary>
    private static DataTemplate CreateSelectedEmployeeCardTemplate()
    {
        return new DataTemplate(() => new EmployeeCard
        {IsSelected = true}
        );
    }

    internal object LoadDataTemplate()
    {
        return new EmployeeCard();
    }
}
