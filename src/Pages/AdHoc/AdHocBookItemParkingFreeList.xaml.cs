/*
 * A long press passes the pressed place to the binding context's TryDeselectParkingItem on a
 * background task, and a new selection scrolls the list to the selected place; both handlers cast
 * BindingContext to AdHocBookingRepository.
 */
using System.Linq;
using GarreRex.Controls.Converters;

namespace GarreRex.Pages.AdHoc;

public partial class AdHocBookItemParkingFreeList
{
	public AdHocBookItemParkingFreeList()
	{
		InitializeComponent();
	}

	private void AdHocAvailParking_LongPress(object? sender, DevExpress.Maui.CollectionView.CollectionViewGestureEventArgs e)
	{
		var place = e.Item as API.DataModels.Places.App.Interfaces.IPlace;

		// Runs off the UI thread; place is null when the item is not an IPlace.
		Task.Run(() => ((API.Services.AdHocBookingRepository)BindingContext)
			.TryDeselectParkingItem(place));
	}

	private void AdHocAvailParkings_SelectionChanged(object? sender, DevExpress.Maui.CollectionView.CollectionViewSelectionChangedEventArgs e)
	{
		if (e?.AddedItems?.FirstOrDefault() is not API.DataModels.Places.App.Interfaces.IPlace parking)
			return;

		var index = ((API.Services.AdHocBookingRepository)BindingContext).AdHocAvailableParkingPlaces.IndexOf(parking);

		// IndexOf gives -1 for a place missing from AdHocAvailableParkingPlaces, so nothing
		// scrolls.
		if (index < 0)
			return;

		var handle = AdHocAvailParking.GetItemHandle(index);
		AdHocAvailParking.ScrollTo(handle);
	}
}
