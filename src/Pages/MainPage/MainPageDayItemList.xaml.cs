/*
 * On a long press of a list item that is an office or parking request, navigates the shell to the
 * place map page with the item's place id and start date.
 */
using GarreRex.API.DataModels.Requests.App.Interfaces;
using System;
using System.Collections.Generic;

namespace GarreRex.Pages.MainPage;

public partial class MainPageDayItemList
{
    public MainPageDayItemList()
    {
        InitializeComponent();
    }

    private async void DXCollectionView_OnLongPress(object sender, DevExpress.Maui.CollectionView.CollectionViewGestureEventArgs e)
    {
        // Null event args or items that are not request items end the handler silently.
        if (e?.Item is not IRequestItem item)
            return;
        if (!(item.RequestType == API.DataModels.Requests.Enums.RequestType.Office ||
              item.RequestType == API.DataModels.Requests.Enums.RequestType.Parking))
            return;

        // The keys "placeId" and "date" must match what the receiving page reads from its
        // navigation parameters.
        var navParams = new Dictionary<string, object>
        {
            { "placeId", item.PlaceId },
            { "date", item.DateFrom }
        };

        await AppShell.Current.GoToAsync("PlaceMapPage", navParams);
    }
}
