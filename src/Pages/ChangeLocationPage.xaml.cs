/*
 * Hosts a page whose XAML bindings resolve against a booking repository passed in through the
 * constructor, which is also kept in a field.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using GarreRex.API.DataModels.Places;
using DevExpress.Maui.CollectionView;
using GarreRex.API.Services;
using GarreRex.Resources;
using CommunityToolkit.Mvvm.Messaging;

namespace GarreRex.Pages;

public partial class ChangeLocationPage : ContentPage
{
    private readonly AdHocBookingRepository _adHocBookingRepository;
    public ChangeLocationPage(AdHocBookingRepository adHocBookingRepo)
    {
        _adHocBookingRepository = adHocBookingRepo;
        // Set before InitializeComponent, so bindings resolve against the repository as the markup
        // loads.
        BindingContext = adHocBookingRepo;

        InitializeComponent();
    }

    void DXCollectionView_SelectionChanged(System.Object sender, DevExpress.Maui.CollectionView.CollectionViewSelectionChangedEventArgs e)
    {

    }
}
