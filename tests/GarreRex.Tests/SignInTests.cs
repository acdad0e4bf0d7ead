using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 2: sign in and sign out (settings page, main-page tile), as the app joins them.</summary>
public class SignInTests(PhoneFixture fixture) : JobTest(fixture)
{
	[Fact]
	public async Task SettingsSignOutSignsOutAndSignInSignsBackInAndLoadsTheBookings()
	{
		string? booking = null;
		try
		{
			await Run("go Settings");
			var signedOut = await On("tap", "Sign out");
			Assert.Contains("!! ALERT Signed out:", signedOut);
			signedOut = await Answered();
			Assert.DoesNotContain("Jan Novák", Title(signedOut));
			Assert.Contains("Where I sit (WhereISitPage) [disabled]", signedOut);
			// Booked on the server while signed out: only a load after the sign-in shows it.
			booking = await ServerData.AddBooking("CZ-BRN-F3-D306", DateTime.Today.AddDays(1).AddHours(13), DateTime.Today.AddDays(1).AddHours(14));

			var signedIn = await On("tap", "Sign in");
			// The name and the avatar (Jan's photo).
			Assert.Contains("| Jan Novák | [1] img:(picture)", Title(signedIn));
			Assert.DoesNotContain("[disabled]", signedIn);
			Assert.Contains("D306, Open space, Floor 3 | Brno, Česko", await Run("go MainPage"));
		}
		finally
		{
			if (booking != null)
				await ServerData.Remove(booking);
			await SignedInAsJan();
			await On("refresh", "pull to refresh");
		}
	}

	[Fact]
	public async Task WithoutAnAccountSignInIsRefusedAndTheSignInTileSignsInOnceThereIsOne()
	{
		try
		{
			await Run("go Settings");
			await On("tap", "Sign out");
			await Answered();
			Environment.SetEnvironmentVariable("GARREREX_ACCOUNT", null);
			// The main page signs in as it loads; the tile tries again.
			await Run("go MainPage");
			await Answered();
			var refused = await On("tap", "Sign in");
			Assert.Contains("!! ALERT Sign-in: Sign-in refused", refused);
			var screen = await Answered();
			Assert.DoesNotContain("Jan Novák", Title(screen));
			Assert.EndsWith("is disabled", (await On("tap", "Where I sit")).Split('\n')[0].Trim());

			Environment.SetEnvironmentVariable("GARREREX_ACCOUNT", PhoneFixture.Approver);
			screen = await On("tap", "Sign in");
			Assert.Contains("Jan Novák", Title(screen));
			Assert.DoesNotContain("img:login_1.png", screen);
			Assert.Contains("(WhereISitPage)", await On("tap", "Where I sit"));
			await Run("back");
		}
		finally
		{
			await SignedInAsJan();
		}
	}
}
