using System.Text.RegularExpressions;
using BookingApi;
using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 6: the quick booking of one day, its rules, holds and floors.</summary>
public class AdHocTests(PhoneFixture fixture) : DayJobTest(fixture)
{
	[Fact]
	public async Task BookedRequestsShowInWhereISitAndADeletedOneGoesAway()
	{
		// Where I sit shows the next ten days: a day there that the seed leaves free (emptied again at the end).
		var day = await FreeDay(7, 10);
		try
		{
			await Day(day);
			await On("pick", "tabs:", "Office");
			await On("tap", "D006 | Open space A");
			Assert.Contains("whole day | Office", await On("tap", "<datapie.png>"));
			await SendEnabled();
			Assert.True(await Locked(s => s.Holds.Any(h => h.UserId == JanId(s) && h.PlaceId == "CZ-PRG-F1-D006" && h.From.Date == day)));

			await On("pick", "tabs:", "Parking");
			await On("tap", "004 | Employee parking");
			await On("tap", "<clock.png>");
			await On("pick", "Selection", "Times");
			Assert.Contains("8:00-12:00    7AB 1234 | Parking", await On("type", "entry ", "7AB 1234"));
			await Send();

			var rows = DayRows(await Run("go WhereISitPage"), day);
			Assert.Contains("whole day | Office", rows);
			Assert.Contains("D006, Open space A, Floor 1", rows);
			Assert.Contains("8:00-12:00    7AB 1234 | Parking", rows);

			await Run("go AdhocBookingPage");
			await Run($"tap {Row(Phone.Show(), "D006, Open space A")}");
			await On("tap", "<Cancel selected>");
			await On("pick", "tabs:", "Remote");
			await On("tap", "<datapie.png>");
			await On("type", "entry ", "Release planning");
			await On("pick", "Work location:", "Home office 2 – Brno");
			await Send();

			rows = DayRows(await Run("go WhereISitPage"), day);
			Assert.DoesNotContain("D006", rows);
			Assert.Contains("Home office 2 – Brno | Release planning", rows);
			Assert.Contains("7AB 1234 | Parking", rows);

			await Run("go AdhocBookingPage");
			foreach (var row in new[] { "Release planning", "004, Employee parking" })
			{
				await Run($"tap {Row(Phone.Show(), row)}");
				await On("tap", "<Cancel selected>");
			}
			await Send();
			rows = DayRows(await Run("go WhereISitPage"), day);
			Assert.DoesNotContain("Release planning", rows);
			Assert.DoesNotContain("7AB 1234", rows);
			Assert.False(await Locked(s => Mine(s, day)));
		}
		finally
		{
			await Locked(s => s.Bookings.RemoveAll(b => b.UserId == JanId(s) && b.From.Date == day) + s.Remotes.RemoveAll(r => r.UserId == JanId(s) && r.From.Date == day));
		}
	}

	[Fact]
	public async Task AWholeDayLeavesNoRoomForAnotherOfficeOrRemoteRequestAndUndoDropsItWithItsHold()
	{
		var day = await FreeDay(20, 24);
		await Day(day);
		// The empty day's placeholder row takes no selection, so the request added next is selected and can be undone.
		await On("tap", "No booking");
		await On("pick", "tabs:", "Office");
		await On("tap", "D002 | Open space A");
		await On("tap", "<datapie.png>");
		await SendEnabled();
		Assert.False(Enabled(Phone.Show(), "<clock.png>"));
		await On("pick", "tabs:", "Remote");
		Assert.False(Enabled(Phone.Show(), "<clock.png>") || Enabled(Phone.Show(), "<datapie.png>"));
		await On("pick", "tabs:", "Parking");
		Assert.True(Enabled(await On("tap", "003 | Employee parking"), "<datapie.png>"));

		var undone = await On("tap", "<Back>");
		Assert.Contains("No booking", undone);
		Assert.Contains("<Send> [disabled]", undone);
		await Eventually(s => !s.Holds.Any(h => h.UserId == JanId(s) && h.From.Date == day));

		// Part of the day: the whole day is taken for office and remote work, a second part is not.
		await On("pick", "tabs:", "Office");
		await On("tap", "D004 | Open space A");
		var part = await On("tap", "<clock.png>");
		Assert.Contains("8:00-12:00 | Office", part);
		Assert.False(Enabled(part, "<datapie.png>"));
		Assert.True(Enabled(part, "<clock.png>"));
		var remote = await On("pick", "tabs:", "Remote");
		Assert.False(Enabled(remote, "<datapie.png>"));
		Assert.True(Enabled(remote, "<clock.png>"));
		await SendEnabled();
		Assert.Contains("No booking", await On("tap", "<Back>"));
		await Eventually(s => !s.Holds.Any(h => h.UserId == JanId(s) && h.From.Date == day));
		Assert.False(await Locked(s => Mine(s, day)));
	}

	[Fact]
	public async Task RequestsAtTheSameTimeCantBeSentUntilTheyOnlyTouch()
	{
		var day = await FreeDay(25, 29);
		await Day(day);
		await On("pick", "tabs:", "Remote");
		await On("tap", "<clock.png>");
		await On("pick", "tabs:", "Office");
		await On("tap", "D003 | Open space A");
		await On("tap", "<clock.png>");
		await Eventually(s => s.Holds.Any(h => h.UserId == JanId(s) && h.PlaceId == "CZ-PRG-F1-D003"));
		var overlapping = await Run("show");
		Assert.Contains("8:00-12:00 | Office", overlapping);
		Assert.Contains("Requests at the same time", overlapping);
		Assert.Contains("<Send> [disabled]", overlapping);

		await On("pick", "Selection", "Times");
		await On("pick", "To:", "16:00");
		await On("pick", "From:", "12:00");
		// The hold follows the new times once the broker has sent them; Send is judged after that.
		await Eventually(s => s.Holds.Any(h => h.UserId == JanId(s) && h.PlaceId == "CZ-PRG-F1-D003" && h.From == day.AddHours(12)));
		var touching = await SendEnabled();
		Assert.Contains("12:00-16:00 | Office", touching);
		Assert.DoesNotContain("Requests at the same time", touching);
		await Send();
		Assert.True(await Locked(s =>
			s.Remotes.Any(r => r.UserId == JanId(s) && r.From == day.AddHours(8) && r.To == day.AddHours(12))
			&& s.Bookings.Any(b => b.UserId == JanId(s) && b.PlaceId == "CZ-PRG-F1-D003" && b.From == day.AddHours(12) && b.To == day.AddHours(16))));
	}

	[Fact]
	public async Task ADeskAnotherUserHoldsIsRefusedWithTheServersMessage()
	{
		var day = await FreeDay(30, 34);
		await Day(day);
		await On("pick", "tabs:", "Office");
		await On("pick", "Selection", "Selection");
		// Lucie's phone holds the desk after Jan's list of free desks was loaded.
		var hold = await Locked(s =>
		{
			var h = new Hold { Id = s.NewId("tmp"), UserId = s.FindUser("lucie.cerna@garrerex.example")!.Id, Type = "TEMP_TYPE_BOOKING", PlaceId = "CZ-PRG-F1-D008",
				From = day.AddHours(8), To = day.AddHours(17), Expires = DateTime.Now.AddMinutes(30) };
			s.Holds.Add(h);
			return h;
		});
		try
		{
			await On("tap", "D008 | Open space A");
			await On("tap", "<datapie.png>");
			var refused = await Until(s => s.Contains("is being booked"));
			Assert.Contains("D008, Open space A, Floor 1 | Praha Pankrác, Česko | New | Place D008 is being booked by another user 08:00-17:00", refused);
			Assert.Contains("<Send> [disabled]", refused);
			// Another desk is held for the same request, and the refusal no longer stands.
			await On("pick", "Selection", "Selection");
			await On("tap", "D009 | Open space A");
			Assert.DoesNotContain("is being booked", await SendEnabled());
			Assert.Contains("No booking", await On("tap", "<Back>"));
		}
		finally
		{
			await Locked(s => s.Holds.Remove(hold));
		}
	}

	[Fact]
	public async Task ChangeLocationSwitchesTheFloorAndItsFreePlaces()
	{
		// Tomorrow Eva sits at D101 on floor 2.
		await Day(DateTime.Today.AddDays(1));
		await On("pick", "tabs:", "Office");
		try
		{
			var floors = await On("tap", "<map.png>");
			Assert.Contains("== Change location (ChangeLocationPage) ==", floors);
			await Run($"tap {Row(floors, "Floor | 2 | Na Pankráci")}");
			var places = await On("pick", "Selection", "Selection");
			Assert.Contains("D102 | Open space B | 2", places);
			Assert.DoesNotContain("D101 |", places);
			Assert.DoesNotContain("Open space A", places);
		}
		finally
		{
			await Run($"tap {Row(await On("tap", "<map.png>"), "Floor | 1 | Na Pankráci")}");
		}
		Assert.Contains("D002 | Open space A | 1", await On("pick", "Selection", "Selection"));
	}

	/// <summary>The ad-hoc page on <paramref name="day"/>.</summary>
	async Task Day(DateTime day)
	{
		await Run("go AdhocBookingPage");
		Assert.Contains($"<{day:ddd d.MMM yyyy}>", await PickDay(day));
	}

	/// <summary>A day from today + <paramref name="from"/> to + <paramref name="to"/>, no holiday, a working day where there is one, on which Jan has nothing (each test its own range).</summary>
	static Task<DateTime> FreeDay(int from, int to) => Locked(s => Enumerable.Range(from, to - from + 1).Select(d => DateTime.Today.AddDays(d))
		.Where(d => s.HolidayName(d) == null && !Mine(s, d)).OrderBy(d => d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday).First());

	static bool Mine(Store s, DateTime day) =>
		s.Bookings.Any(b => b.UserId == JanId(s) && b.From.Date == day) || s.Remotes.Any(r => r.UserId == JanId(s) && r.From.Date == day);

	static bool Enabled(string screen, string button) => Regex.IsMatch(screen, @"\] " + Regex.Escape(button) + @"(?! \[disabled\])");

	Task<string> SendEnabled() => Until(s => Enabled(s, "<Send>"));

	async Task Send()
	{
		await SendEnabled();
		Assert.Contains("<Send> [disabled]", await On("tap", "<Send>"));
	}

	/// <summary>Where I sit's rows under the header of <paramref name="day"/>.</summary>
	static string DayRows(string screen, DateTime day) =>
		string.Join("\n", screen.Split('\n').SkipWhile(l => !l.StartsWith(day.ToString("ddd d.MMMM yyyy"))).Skip(1)
			.TakeWhile(l => !Regex.IsMatch(l, @"^\S+ \d+\.\S+ \d{4}") && !l.StartsWith("menu:")));
}

/// <summary>What the job tests of days, alerts and the server's state share.</summary>
public abstract class DayJobTest(PhoneFixture fixture) : JobTest(fixture)
{
	protected static string JanId(Store s) => s.FindUser(PhoneFixture.Approver)!.Id;

	/// <summary>Runs <paramref name="action"/> on the server's state under its gate.</summary>
	protected static Task<T> Locked<T>(Func<Store, T> action) => ServerData.Locked(action);

	/// <summary>Waits until the server's state passes <paramref name="test"/> (the app's background work reaches it late).</summary>
	protected static async Task Eventually(Func<Store, bool> test)
	{
		for (var i = 0; i < 50 && !await Locked(test); i++)
			await Task.Delay(200);
		Assert.True(await Locked(test));
	}

	/// <summary>The screen once it passes <paramref name="test"/> (work the app does on a timer shows late).</summary>
	protected async Task<string> Until(Func<string, bool> test)
	{
		var screen = await Run("show");
		for (var i = 0; i < 20 && !test(screen); i++)
			screen = await Run("show");
		return test(screen) ? screen : throw new Xunit.Sdk.XunitException($"the screen never got there:\n{screen}");
	}

	/// <summary>Picks <paramref name="day"/> in the calendar the page's date button opens.</summary>
	protected async Task<string> PickDay(DateTime day)
	{
		var button = Regex.Match(Phone.Show(), @"\[(\d+)\] <[^<>\n]*\d{4}>").Groups[1].Value;
		await Run($"tap {button}");
		return await On("pick", "calendar:", day.ToString("yyyy-MM-dd"));
	}

}
