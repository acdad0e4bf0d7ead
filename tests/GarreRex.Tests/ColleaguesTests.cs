/*
 * Checks the colleague search on the colleagues location page. Typing part of a name narrows the
 * list. Tapping a colleague shows their bookings for the picked day, and holding a booking opens
 * the place map for that desk, date and colleague. The calendar accepts days only from today to
 * three months ahead.
 */
using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 9: where a colleague sits on a day, found by name.</summary>
public class ColleaguesTests(PhoneFixture fixture) : DayJobTest(fixture)
{
	[Fact]
	public async Task AColleagueFoundByNameShowsTheirBookingsOfADayAndTheMapOfTheirDesk()
	{
		await Run("go ColleaguesLocationPage");
		await On("type", "entry ", "Luc");
		// The same entry typed with no value clears the search, so everyone shows before the
		// filter is tried.
		var around = await On("type", "entry ");
		foreach (var name in new[] { "Eva Svobodová", "Petr Dvořák", "Lucie Černá", "Tomáš Procházka", "Marie Horáková" })
			Assert.Contains("| " + name, around);

		var found = await On("type", "entry ", "Luc");
		Assert.Contains("| Lucie Černá", found);
		Assert.DoesNotContain("| Petr Dvořák", found);

		await PickDay(DateTime.Today);
		var today = await Run($"tap {Row(Phone.Show(), "| Lucie Černá")}");
		Assert.Contains("8:00-16:00 | Office", today);
		var map = await Run($"hold {Row(today, "D003, Open space A, Floor 1")}");
		try
		{
			var lucie = await Locked(s => s.FindUser("lucie.cerna@garrerex.example")!.Id);
			Assert.Contains("== Place map (PlaceMapPage) ==", map);
			// The map's query carries the booking's date and start time, the escaped email and the
			// colleague's server id.
			Assert.Contains($"placeId=CZ-PRG-F1-D003&date={DateTime.Today:yyyy-MM-dd}%2008:00:00Z&colEmail=lucie.cerna%40garrerex.example&colId={lucie} ", map);
			Assert.Contains($"[title: Map of D003, floor 1, Praha Pankrác, Na Pankráci 1, 140 00 Praha 4 on {DateTime.Today:yyyy-MM-dd}, colleague Lucie Černá]", map);
		}
		finally
		{
			// Leaving the map even after a failed assertion gets back to the colleague list for
			// the next steps.
			await Run("back");
		}

		await Run($"tap {Row(Phone.Show(), "| Lucie Černá")}");
		var tomorrow = await PickDay(DateTime.Today.AddDays(1));
		Assert.Contains("whole day | Office", tomorrow);
		Assert.DoesNotContain("8:00-16:00", tomorrow);
		// Among these seven consecutive days, the first weekday that is not a holiday is taken.
		var free = await Locked(s => Enumerable.Range(20, 7).Select(d => DateTime.Today.AddDays(d))
			.First(d => d.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday) && s.HolidayName(d) == null));
		var empty = await PickDay(free);
		Assert.Contains("No booking", empty);
		Assert.DoesNotContain("| Office", empty);
	}

	[Theory]
	[InlineData(-1, 0, false)]
	[InlineData(0, 0, true)]
	[InlineData(0, 3, true)]
	[InlineData(1, 3, false)]
	public async Task TheCalendarOffersTodayToThreeMonthsAhead(int days, int months, bool offered)
	{
		// For example, months 3 with days 1 gives the day after the three-month limit, which must
		// be refused.
		var day = DateTime.Today.AddMonths(months).AddDays(days);
		await Run("go ColleaguesLocationPage");

		var screen = await PickDay(day);

		// An offered day has no refusal line and shows as the picker's chosen date.
		Assert.Equal(offered, !screen.StartsWith($"{day:yyyy-MM-dd} cannot be picked"));
		Assert.Equal(offered, screen.Contains($"<{day:ddd d.MMM yyyy}>"));
	}
}
