using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.Json;

using GarreRex.API;
using GarreRex.API.DataModels.Booking;
using GarreRex.API.DataModels.Config;
using GarreRex.API.DataModels.Enums;
using GarreRex.API.DataModels.Requests.App;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Response;
using GarreRex.API.Services;
using GarreRex.API.Services.Impl;
using GarreRex.APP.DataModels.Config;
using GarreRex.APP.DataModels.Users;

using BookingItem = GarreRex.Controls.BookingItems.BookingItem;
using Colors = Microsoft.Maui.Graphics.Colors;
using DataTemplate = Microsoft.Maui.Controls.DataTemplate;

namespace GarreRex.Pages.ColleaguesLocation;

public partial class ColleaguesLocationPage
{
	public ColleaguesLocationPage()
	{
		InitializeComponent();
	}

	private void DateTimeSelector_OnDateSelected(object? sender, DateSelectedEventArgs e)
	{
	}

	private void ColleaguesLocationPage_OnAppearing(object? sender, EventArgs e)
	{
	}

	/// <summary>
	/// Wired to LongPress on both the portrait and landscape booking lists. A press that hits no
	/// item gives a null Item and is ignored.
	/// </summary>
	private void bookingItemTap(object? sender, CollectionViewGestureEventArgs e)
	{
		if (e.Item == null) return;
		if (e.Item is BookingItem item)
		{
			// The repository flags are set before the sheet is shown, so its bound content starts
			// in the loading state.
			FindColleaguesRepository.Instance.AdHocRequestLoading = true;
			FindColleaguesRepository.Instance.AdHocBottomSheet = true;

			AdHocBottomSheet.ShowBottomSheet();
		}
	}

	private void ColleagueTapped(object? sender, EventArgs e)
	{
	}

	private void DXCollectionView_OnSelectionChanged(object sender, CollectionViewSelectionChangedEventArgs e)
	{
	}

	private void DXCollectionView_OnLongPress(object sender, CollectionViewGestureEventArgs e)
	{
	}

	private void DXCalendar_DisableDate(object sender, DisableDateEventArgs e)
	{
		// DateTime.Today has a zero time of day, so any time on today's date stays selectable and
		// only earlier days are disabled.
		e.IsDisabled = e.Date<DateTime.Today;
	}
}
