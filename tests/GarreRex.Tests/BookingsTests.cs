using BookingApi;
using GarreRex.Utils;
using Xunit;

namespace GarreRex.Tests;

/// <summary>Jobs 3, 4, 5: the home page's bookings, Where I sit, and the place map a long press opens.</summary>
public class BookingsTests(PhoneFixture fixture) : JobTest(fixture)
{
	[Fact]
	public async Task HomeListsTodaysAndTomorrowsBookingsUnderTheirDays()
	{
		var screen = await Run("go MainPage");

		var order = new[]
		{
			Day(0), "whole day | Office", "D001, Open space A, Floor 1 | Praha Pankrác, Česko",
			"7:30-17:00    1AB 2345 | Parking", "001, Employee parking, Floor P-1 | Praha Pankrác, Česko",
			Day(1), "Remote", "Home office 1 – Praha 6 | Writing the release notes",
		}.Select(text => screen.IndexOf(text)).ToList();
		// A -1 index would mean the text is missing. Equality with the sorted indexes means the
		// texts appear in this order, so for example indexes [10, 40, 25] fail.
		Assert.DoesNotContain(-1, order);
		Assert.Equal(order.Order(), order);
		// The home page shows only today and tomorrow.
		Assert.DoesNotContain(Day(2), screen);
	}

	[Fact]
	public async Task WhereISitListsTheNextTenDaysAndPullToRefreshLoadsThemAgain()
	{
		var screen = await Run("go WhereISitPage");

		// Range(0, 11) gives today through today + 10, eleven day headers.
		foreach (var day in Enumerable.Range(0, 11))
			Assert.Contains(Day(day), screen);
		Assert.DoesNotContain(Day(11), screen);
		Assert.Contains($"{Day(5)} | img:heart_rgb.png{Environment.NewLine}", screen);
		Assert.Contains($"] Public holiday, enjoy it | {await ServerData.HolidayName(DateTime.Today.AddDays(5))}", screen);
		// The vacation row on day 6 is checked only when that day is not also a holiday.
		if (await ServerData.HolidayName(DateTime.Today.AddDays(6)) == null)
			Assert.Contains($"] You are on vacation | {DateTime.Today.AddDays(6):dddd d.MMMM yyyy}", screen);

		var booking = await ServerData.AddBooking("CZ-BRN-F3-D305", DateTime.Today.AddDays(9).AddHours(10), DateTime.Today.AddDays(9).AddHours(11));
		try
		{
			// The screen loaded before the booking was added doesn't show it; only the pull to
			// refresh fetches it.
			Assert.DoesNotContain("D305", screen);
			Assert.Contains("D305, Open space, Floor 3 | Brno, Česko", await On("refresh", "pull to refresh"));
		}
		finally
		{
			await ServerData.Remove(booking);
			await On("refresh", "pull to refresh");
		}
	}

	[Theory]
	[InlineData("MainPage", "D001", 0, "00:00:01")]
	[InlineData("WhereISitPage", "D004", 2, "08:00:00")]
	public async Task ALongPressOnAnOfficeRowOpensTheMapOfItsPlaceAndDate(string page, string place, int day, string time)
	{
		var screen = await Run($"go {page}");

		// The place followed by a comma matches the row's "D001, Open space A" text and not other
		// columns.
		screen = await Run($"hold {Row(screen, place + ",")}");
		try
		{
			Assert.Contains("== Place map (PlaceMapPage) ==", screen);
			// The date part ends with the booking's start time, 00:00:01 for the whole-day booking
			// today and 08:00:00 for the one on day 2.
			Assert.Contains($"web: http://127.0.0.1:5080/map/?ver=1.1&placeId=CZ-PRG-F1-{place}&date={DateTime.Today.AddDays(day):yyyy-MM-dd}%20{time}Z&colEmail=&colId="
				+ " (cookies: apiToken, idToken, email, userId, lang, graphToken)"
				+ $" [title: Map of {place}, floor 1, Praha Pankrác, Na Pankráci 1, 140 00 Praha 4 on {DateTime.Today.AddDays(day):yyyy-MM-dd}]", screen);
		}
		finally
		{
			await Run("back");
		}
	}

	[Fact]
	public async Task ATokenTheServerRejectsIsRenewedSilentlyAndTheLoadRepeated()
	{
		await Run("go WhereISitPage");
		var booking = await ServerData.AddBooking("CZ-BRN-F3-D304", DateTime.Today.AddDays(10).AddHours(9), DateTime.Today.AddDays(10).AddHours(10));
		try
		{
			// The token is set on the main thread to a value the server rejects. The refresh must
			// then list the new booking with no alert.
			Phone.OnMainThread(() => MauiProgram.GetService<ExternalHttpClient>()!.AccessToken = "expired");

			var screen = await On("refresh", "pull to refresh");

			Assert.DoesNotContain("!! ALERT", screen);
			Assert.Contains("D304, Open space, Floor 3 | Brno, Česko", screen);
		}
		finally
		{
			await ServerData.Remove(booking);
			await On("refresh", "pull to refresh");
		}
	}

	/// <summary>The day header the app's lists show for today + <paramref name="day"/>.</summary>
	static string Day(int day) => DateTime.Today.AddDays(day).ToString("ddd d.MMMM yyyy");
}

/// <summary>Jan's bookings changed on the server behind the app's back (as another device would), under the store's gate.</summary>
static class ServerData
{
	public static Task<string> AddBooking(string placeId, DateTime from, DateTime to) => Locked(store =>
	{
		var booking = new Booking { Id = store.NewId("bk"), UserId = store.FindUser(PhoneFixture.Approver)!.Id, PlaceId = placeId, From = from, To = to };
		store.Bookings.Add(booking);
		return booking.Id;
	});

	public static Task Remove(string bookingId) => Locked(store => store.Bookings.RemoveAll(b => b.Id == bookingId));

	public static Task<string?> HolidayName(DateTime day) => Locked(store => store.HolidayName(day));

	/// <summary>
	/// The gate is released in the finally block even if the action throws, so a failing check
	/// can't block later callers.
	/// </summary>
	public static async Task<T> Locked<T>(Func<Store, T> action)
	{
		var store = BookingServer.Store;
		await store.Gate.WaitAsync();
		try
		{
			return action(store);
		}
		finally
		{
			store.Gate.Release();
		}
	}
}
