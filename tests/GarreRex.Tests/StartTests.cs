/*
 * Checks that the main page shows its six tiles and that the flyout lists Home and Settings.
 */
using Xunit;

namespace GarreRex.Tests;

public class StartTests(PhoneFixture fixture) : JobTest(fixture)
{
	[Fact]
	public async Task TheAppStartsOnTheMainPageWithItsTilesAndFlyout()
	{
		var screen = await Run("go MainPage");

		Assert.Contains("(MainPage) ==", screen);
		// The leading bar matches each name as a tile.
		foreach (var tile in new[] { "Check-in", "Quick booking", "Approvals", "Where I sit", "Colleagues", "User info" })
			Assert.Contains($"| {tile}", screen);
		Assert.Contains("menu: Home (MainPage)", screen);
		Assert.Contains("Settings", screen);
	}
}
