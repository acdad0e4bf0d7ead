/*
 * Drives the approvals page through the phone's text commands and checks each outcome in the
 * booking server's store, which the tests read and change under the store's gate through Locked.
 * Each test seeds waiting remote-work requests straight into the store with Request. It opens the
 * page with Approvals, which reloads the list under the chosen filters, and then taps buttons
 * whose numbers are matched out of the screen text. Tests that change filters, sorting or
 * selection mode put the page back to the Waiting, all-names list in finally blocks, whatever the
 * outcome.
 */
using System.Text.RegularExpressions;
using BookingApi;
using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 8: Jan approves and rejects his team's remote work.</summary>
public class ApprovalTests(PhoneFixture fixture) : DayJobTest(fixture)
{
	/// <summary>
	/// Sign-in mails of three team members; Request looks each one up with FindUser and assumes it
	/// is found.
	/// </summary>
	const string Petr = "petr.dvorak@garrerex.example", Lucie = "lucie.cerna@garrerex.example", Tomas = "tomas.prochazka@garrerex.example";

	[Fact]
	public async Task ApprovingAWaitingRequestApprovesItOnTheServer()
	{
		// Each test uses its own day offset (41, 42, 43), so a "name | date" row text matches only
		// that test's requests.
		var day = DateTime.Today.AddDays(41);
		var id = await Request(Petr, day);

		var screen = await Approvals("Waiting", "All names");
		// The row is matched by name, the date in "dd. MMMM yyyy" form and the display name of the
		// HO1 location that Request stores; Part then finds the Approve button on that same line.
		var row = $"Petr Dvořák | {day:dd. MMMM yyyy} | Home office 1 – Praha 6";
		Assert.Contains(row, screen);
		Assert.Contains("Lucie Černá", screen);
		screen = await Run($"tap {Part(screen, row, "<Approve>")}");

		Assert.DoesNotContain(row, screen);
		// Single fails unless exactly one stored request has this id, and it must now be approved
		// and processed by the approver's user id.
		Assert.Equal((Store.Approved, JanId(BookingServer.Store)), await Locked(s => s.Remotes.Where(r => r.Id == id).Select(r => (r.Status, r.ProcessedBy)).Single()));

		// A request the server refuses (it no longer holds it) stays waiting on the page.
		var gone = await Request(Lucie, day);
		row = $"Lucie Černá | {day:dd. MMMM yyyy}";
		screen = await Approvals("Waiting", "All names");
		// The request is deleted after the list was loaded, so the page still offers it and the
		// approve call gets the server's not-found message.
		await Locked(s => s.Remotes.RemoveAll(r => r.Id == gone));
		Assert.Contains($"Request {gone} not found", await Run($"tap {Part(screen, row, "<Approve>")}"));
		// After the alert is answered the row must still be listed, since nothing was approved.
		Assert.Contains(row, await Answered());
	}

	[Fact]
	public async Task SelectingSeveralAndApprovingApprovesThemAll()
	{
		var day = DateTime.Today.AddDays(42);
		var ids = new[] { await Request(Lucie, day), await Request(Tomas, day) };
		var rows = new[] { $"Lucie Černá | {day:dd. MMMM yyyy}", $"Tomáš Procházka | {day:dd. MMMM yyyy}" };

		await Approvals("Waiting", "All names");
		// This button toggles the multi-select mode, and the finally block taps it again to leave
		// that mode.
		await On("tap", "<fields.png>");
		try
		{
			foreach (var row in rows)
				Assert.Contains((await Run($"tap {Row(Phone.Show(), row)}")).Split('\n'), l => l.Contains(row) && l.EndsWith("(selected)"));
			// In this mode the Approve button stands at the start of its own line (Multiline ^),
			// unlike the per-row buttons that Rows matches after the "|" columns.
			var approved = await Run($"tap {Regex.Match(Phone.Show(), @"^\[(\d+)\] <Approve>", RegexOptions.Multiline).Groups[1].Value}");

			Assert.DoesNotContain(rows[0], approved);
			Assert.DoesNotContain(rows[1], approved);
			Assert.True(await Locked(s => s.Remotes.Where(r => ids.Contains(r.Id)).All(r => r.Status == Store.Approved && r.ProcessedBy == JanId(s))));
		}
		finally
		{
			await On("tap", "<fields.png>");
		}
	}

	[Fact]
	public async Task RejectingAsksForAReasonAndSendsItAsTheComment()
	{
		var day = DateTime.Today.AddDays(43);
		var id = await Request(Petr, day);
		var row = $"Petr Dvořák | {day:dd. MMMM yyyy}";

		var screen = await Run($"tap {Part(await Approvals("Waiting", "All names"), row, "<Reject>")}");
		try
		{
			Assert.Contains("== RejectPage ==", screen);
			Assert.Contains("1 request", screen);
			// With no reason typed yet, tapping Reject reports on the first line that the button
			// is disabled.
			Assert.EndsWith("is disabled", (await On("tap", "<Reject>")).Split('\n')[0].Trim());
			await On("type", "editor", "Sprint review that day");
			screen = await On("tap", "<Reject>");
		}
		finally
		{
			// The reject page is still open only if an assertion failed; cancelling it returns the
			// phone to the approvals page.
			if (Phone.Show().Contains("== RejectPage =="))
				await On("tap", "<Cancel>");
		}

		Assert.Contains("(ApprovalPage)", screen);
		Assert.DoesNotContain(row, screen);
		// The typed reason must be stored as the request's Comment.
		Assert.Equal((Store.Rejected, "Sprint review that day"), await Locked(s => s.Remotes.Where(r => r.Id == id).Select(r => (r.Status, r.Comment)).Single()));
	}

	[Fact]
	public async Task TheStatusAndNameFiltersNarrowTheList()
	{
		// The seed: Petr waits for tomorrow and was approved for day 3, Lucie waits for day 2 and was rejected for day 4.
		string Petr1 = Seeded("Petr Dvořák", 1), Petr3 = Seeded("Petr Dvořák", 3), Lucie2 = Seeded("Lucie Černá", 2), Lucie4 = Seeded("Lucie Černá", 4);
		try
		{
			// Each status filter lists the seeded rows it must show and those it must hide.
			foreach (var (status, shown, hidden) in new[]
			{
				("Waiting", new[] { Petr1, Lucie2 }, new[] { Petr3, Lucie4 }),
				("Approved", [Petr3], [Petr1, Lucie2, Lucie4]),
				("Rejected", [Lucie4], [Petr1, Petr3, Lucie2]),
				("All", [Petr1, Petr3, Lucie2, Lucie4], []),
			})
			{
				var screen = await Approvals(status, "All names");
				Assert.All(shown, row => Assert.Contains(row, screen));
				Assert.All(hidden, row => Assert.DoesNotContain(row, screen));
			}

			var petrs = Rows(await On("pick", "Name:", "Petr Dvořák"));
			// Checking for at least one row keeps an empty list from passing the Assert.All below
			// without any check.
			Assert.Contains(petrs, r => r.Name == "Petr Dvořák");
			Assert.All(petrs, r => Assert.Equal("Petr Dvořák", r.Name));
		}
		finally
		{
			await Approvals("Waiting", "All names");
		}
	}

	[Fact]
	public async Task BothSortsOrderTheListEachWay()
	{
		var screen = await Approvals("All", "All names");
		try
		{
			var (date, name) = SortButtons(screen);
			// The list opens latest first. The first date tap sorts ascending, two name taps sort
			// descending and then ascending, and a last date tap goes back to descending.
			Assert.True(Ordered(Rows(screen).Select(r => r.Date), descending: true), screen);
			Assert.True(Ordered(Rows(screen = await Run($"tap {date}")).Select(r => r.Date), descending: false), screen);
			Assert.True(Ordered(Rows(screen = await Run($"tap {name}")).Select(r => r.Name), descending: true), screen);
			Assert.True(Ordered(Rows(screen = await Run($"tap {name}")).Select(r => r.Name), descending: false), screen);
			// Date last again: the list is back as it opens, latest first.
			Assert.True(Ordered(Rows(screen = await Run($"tap {date}")).Select(r => r.Date), descending: true), screen);
			// More than two distinct names and dates are needed, or the order checks above would
			// pass trivially.
			Assert.True(Rows(screen).Select(r => r.Name).Distinct().Count() > 2 && Rows(screen).Select(r => r.Date).Distinct().Count() > 2, screen);
		}
		finally
		{
			await Approvals("Waiting", "All names");
		}
	}

	[Fact]
	public async Task WaitingRequestsInThePastAreApprovedWhenTheApprovalsOpen()
	{
		var id = await Request(Tomas, DateTime.Today.AddDays(-2));
		// Counts every waiting request of the approver's team whose start is on or before today. A
		// request for today starts at 00:00:01 and is not counted, while the one two days back is,
		// and the alert must show this count.
		var past = await Locked(s => s.Remotes.Count(r => s.Subordinates(s.FindUser(PhoneFixture.Approver)!).Any(u => u.Id == r.UserId)
			&& r.Status == Store.Waiting && r.From <= DateTime.Today));

		// A notification's approvals page is a new one: it approves on opening, as the menu's first one does.
		await Run("go MainPage");
		// Opens the approvals page as a notification with url=approvals would.
		var opened = await Run("notify url=approvals");
		try
		{
			Assert.Contains("== Approvals (ApprovalPage) ==", opened);
			Assert.Contains($"!! ALERT : {past} past requests were approved", opened);
			Assert.Equal((Store.Approved, JanId(BookingServer.Store)), await Locked(s => s.Remotes.Where(r => r.Id == id).Select(r => (r.Status, r.ProcessedBy)).Single()));
		}
		finally
		{
			await Answered();
			await Run("back");
		}
	}

	[Fact]
	public async Task AUserWhoIsNotAnApproverSeesNoApprovals()
	{
		try
		{
			await SignInAs(Petr);

			var main = await Run("go MainPage");
			Assert.Contains("Petr Dvořák", Title(main));
			Assert.Contains("| Colleagues", main);
			Assert.DoesNotContain("| Approvals", main);
			// The menu line, the one starting "menu:", must not offer the page either.
			Assert.DoesNotContain("Approvals (ApprovalPage)", main.Split('\n').First(l => l.StartsWith("menu:")));
		}
		finally
		{
			// Signs back in as the approver so the other tests run under that account.
			await SignedInAsJan();
		}
	}

	/// <summary>A waiting whole-day remote work of <paramref name="mail"/>, as the user's own phone would have asked for it.</summary>
	static Task<string> Request(string mail, DateTime day) => Locked(s =>
	{
		// Whole day from one second after midnight to one second before the next midnight. For
		// example, day D gives D 00:00:01 to D 23:59:59.
		var remote = new Remote { Id = s.NewId("rw"), UserId = s.FindUser(mail)!.Id, Location = "REMOTE_WORKPLACE_LOCATION_HO1", Description = "Home office",
			From = day.AddSeconds(1), To = day.AddDays(1).AddSeconds(-1), RequestDate = Store.Now };
		s.Remotes.Add(remote);
		return remote.Id;
	});

	/// <summary>The approvals page with these filters, loaded again from the server; open alerts are answered.</summary>
	async Task<string> Approvals(string status, string name)
	{
		await Run("go ApprovalPage");
		// Any alert still open is answered first, since it would otherwise stay on the screen the
		// picks act on.
		await Answered();
		await On("pick", "Request status:", status);
		await On("pick", "Name:", name);
		// The pull to refresh loads the list from the server again, and its screen is returned.
		return await On("refresh", "list, pull to refresh");
	}

	static string Seeded(string name, int day) => $"{name} | {DateTime.Today.AddDays(day):dd. MMMM yyyy}";

	/// <summary>
	/// Only lines carrying an Approve button count as request rows; the name and the date are
	/// parsed from the first two columns.
	/// </summary>
	static List<(string Name, DateTime Date)> Rows(string screen) =>
		Regex.Matches(screen, @"^\[\d+\] ([^|\n]+) \| (\d{2}\. \S+ \d{4}) \|.*<Approve>", RegexOptions.Multiline)
			.Select(m => (m.Groups[1].Value, DateTime.ParseExact(m.Groups[2].Value, "dd. MMMM yyyy", null))).ToList();

	static bool Ordered<T>(IEnumerable<T> keys, bool descending)
	{
		var list = keys.ToList();
		// Ordered needs at least two keys, so an empty or one-row list fails. For example, [3, 1,
		// 2] checked descending sorts to [3, 2, 1], which differs, so it gives false.
		var sorted = descending ? list.OrderDescending(Comparer<T>.Default).ToList() : list.Order(Comparer<T>.Default).ToList();
		return list.Count > 1 && list.SequenceEqual(sorted);
	}

	/// <summary>The date and the name sort buttons.</summary>
	static (int Date, int Name) SortButtons(string screen)
	{
		// The first two bracketed numbers on the line holding "<fields.png>" are taken as the date
		// and then the name sort buttons.
		var numbers = Regex.Matches(screen.Split('\n').First(l => l.Contains("<fields.png>")), @"\[(\d+)\]").Select(m => int.Parse(m.Groups[1].Value)).ToList();
		return (numbers[0], numbers[1]);
	}

	/// <summary>The number of <paramref name="part"/> on the line of <paramref name="row"/>.</summary>
	static int Part(string screen, string row, string part) =>
		int.Parse(Regex.Match(screen.Split('\n').First(l => l.Contains(row)), @"\[(\d+)\] " + Regex.Escape(part)).Groups[1].Value);
}
