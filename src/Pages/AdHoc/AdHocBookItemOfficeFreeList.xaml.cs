/*
 * Code-behind for an office list: a long press asks the bound AdHocBookingRepository, on a
 * background task, to deselect the pressed place, and a new selection scrolls the list to that
 * place.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Maui.CollectionView;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using GarreRex.API.DataModels.Places.App.Interfaces;
using GarreRex.API.Services;
using GarreRex.Controls;
using GarreRex.Controls.Converters;

namespace GarreRex.Pages.AdHoc;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdHocBookItemOfficeFreeList : ContentView
{
	public AdHocBookItemOfficeFreeList()
	{
		InitializeComponent();
	}

	private void AdHocAvailOffices_LongPress(object sender, CollectionViewGestureEventArgs e)
	{
		var place = e.Item as IPlace;
		
		// Runs on a background task, so the caller does not wait for deselection.
		Task.Run(() => { ((AdHocBookingRepository)BindingContext).TryDeselectOfficeItem(place); });
	}

	private void AdHocAvailOffices_SelectionChanged(object sender, CollectionViewSelectionChangedEventArgs e)
	{
		// Only the first newly added item counts; clearing a selection returns here.
		if (e?.AddedItems?.FirstOrDefault() is not IPlace place) return;

		var index = ((AdHocBookingRepository)BindingContext).AdHocAvailableOffices.IndexOf(place);
			
		// A place not found in the collection gives -1, so nothing scrolls.
		if (index < 0) return;
			
		var placeItemHandle = AdHocAvailOffices.GetItemHandle(index);
		AdHocAvailOffices.ScrollTo(placeItemHandle);
	}
}
