/*
 * A page bound to the shared repository that, on appearing, resets the request position and logs
 * in when not logged in, and on a long press of an office or parking request opens the place map
 * for that request's place and date.
 */
using CommunityToolkit.Maui.Behaviors;
using DevExpress.Maui.CollectionView;
using Microsoft.Maui.Controls.Shapes;
using GarreRex.API.Services;
using GarreRex.Controls.Converters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace GarreRex.Pages;

public partial class WhereISitPage : ContentPage
{
    private readonly AppDataRepository _appDataRepo;

    public WhereISitPage(AppDataRepository appDataRepo)
    {
        _appDataRepo = appDataRepo;
        // Set before InitializeComponent, so bindings built while the XAML loads already see the
        // repository.
        BindingContext = _appDataRepo;


        InitializeComponent();
    }
    public void OnScreenAppearing(object sender, EventArgs e)
    {
        _appDataRepo.RequestPosition = 0;
        // Not awaited, so the handler returns before the login finishes.
        CheckLogin();
    }

    private async Task CheckLogin()
    {
        if (_appDataRepo != null)
        {
            if (!_appDataRepo.IsLoggedIn)
                await _appDataRepo.Login();
        }
    }

    public bool RequestsAreLoaded
    {
        get { return true; }
    }



    private async void DXCollectionView_OnLongPress(object sender, CollectionViewGestureEventArgs e)
    {
        var p = e?.Item as API.DataModels.Requests.App.Interfaces.IRequestItem;
        // A null event or an item that is not a request item ends here without navigating.
        if (p == null)
           return;
        if (p.RequestType != API.DataModels.Requests.Enums.RequestType.Office && p.RequestType != API.DataModels.Requests.Enums.RequestType.Parking)
            return;

        
        // Shell hands these keys to PlaceMapPage as navigation parameters.
        var parameters = new Dictionary<string, object>
        {
            { "placeId", p.PlaceId },
            { "date", p.DateFrom }
        };
        await AppShell.Current.GoToAsync(nameof(PlaceMapPage), parameters);
    }
}
