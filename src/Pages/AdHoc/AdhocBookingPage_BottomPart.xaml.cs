/*
 * Loads the data for whichever booking-type tab is selected, and can drop the Parking tab from the
 * tab view.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Maui.Controls;
using Microsoft.Maui.Graphics.Text;
using GarreRex.API.Services;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace GarreRex.Pages.AdHoc;
public partial class AdhocBookingPage_BottomPart : ContentView
{
    /// <summary>
    /// Exposes the XAML tab view so a hosting page can reach its tabs.
    /// </summary>
    public TabView TabTypeViewComponent
    {
        get => TypeTabView;
    }
    public AdhocBookingPage_BottomPart()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Ignores every property change except SelectedItemIndex, then starts the matching repository
    /// load on a background task without awaiting it; BindingContext must be an
    /// AdHocBookingRepository or the cast throws.
    /// </summary>
    private void TypeTabView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if(e.PropertyName != "SelectedItemIndex")
        {
            return;
        }
        if(sender is not TabView view)
        {
            return;
        }
        // Index 0 loads office places, 1 runs SelectHO and 2 loads parking places; any other index
        // loads nothing.
        switch(view.SelectedItemIndex)
        {
            //Officeテーブルのタブ
            case 0:
                Task.Run(((AdHocBookingRepository)BindingContext).SelectOfficePlaces);
                break;
            case 1:
                Task.Run(((AdHocBookingRepository)BindingContext).SelectHO);
                break;
            case 2:
                Task.Run(((AdHocBookingRepository)BindingContext).SelectParkingPlaces);
                break;
        }
    }

    /// <summary>
    /// Finds the tab by its localized header text, so it removes only the first match and does
    /// nothing if none exists.
    /// </summary>
    public void HideParking()
    {
        // タブビューの中にParkingタブがあったら消す。
        var parkingItem = TypeTabView.Items.FirstOrDefault(r => r.HeaderText == GarreRex.Resources.localization.parking);
        if(parkingItem != null)
        {
            TypeTabView.Items.Remove(parkingItem);
        }
    }
}
