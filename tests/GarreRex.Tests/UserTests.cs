using Xunit;

namespace GarreRex.Tests;

/// <summary>Jobs 10, 11, 12: the user info page, the settings page and the local log; who may book parking.</summary>
public class UserTests(PhoneFixture fixture) : JobTest(fixture)
{
	const string Petr = "petr.dvorak@garrerex.example";

	[Fact]
	public async Task TheUserPageShowsTheUsersAndTheManagersCards()
	{
		var screen = await Run("go UserInfoPage");

		Assert.Contains(Lines("Jan Novák", PhoneFixture.Approver, "Team lead", "Development", "Praha Pankrác"), screen);
		Assert.Contains(Lines("Eva Svobodová", "eva.svobodova@garrerex.example", "Head of IT", "IT", "Praha Pankrác"), screen);
	}

	[Fact]
	public async Task TheSettingsPageShowsTheApiAndTheBuildAndOpensTheLocalLog()
	{
		var screen = await Run("go Settings");

		Assert.Contains($"{Environment.NewLine}http://127.0.0.1:5080/api{Environment.NewLine}", screen);
		Assert.Matches(@"\nbuild \d+(\.\d+)+ \(\d{4}-\d\d-\d\d\)\r?\n", screen);
		screen = await On("tap", "Local Log");
		try
		{
			Assert.Contains("== Log (LocalLoggingPage) ==", screen);
			// Logged by this run's sign-in.
			Assert.Contains("| FirebaseService.Start() called", screen);
		}
		finally
		{
			await Run("back");
		}
	}

	[Fact]
	public async Task AUserWithoutTheParkingRoleGetsNoParkingTab()
	{
		try
		{
			var screen = await SignInAs(Petr);
			Assert.Contains(Lines("Petr Dvořák", Petr), screen);

			Assert.Equal("tabs: *Office* | Remote", await QuickBookingTabs());
		}
		finally
		{
			await SignInAs(PhoneFixture.Approver);
		}
		Assert.Equal("tabs: *Office* | Remote | Parking", await QuickBookingTabs());
	}

	static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

	/// <summary>The type tabs of a quick booking page opened from the main page's tile (a page of its own, left again).</summary>
	async Task<string> QuickBookingTabs()
	{
		await Run("go MainPage");
		var screen = await On("tap", "Quick booking");
		await Run("back");
		var tabs = screen.Split('\n').First(l => l.Contains("tabs: *Office*"));
		return tabs[tabs.IndexOf("tabs:")..].Trim();
	}
}
