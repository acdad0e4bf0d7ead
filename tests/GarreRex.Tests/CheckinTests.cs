using System.Diagnostics;
using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 7: check-in at a desk, from its scanned QR code or from a check-in link.</summary>
public class CheckinTests(PhoneFixture fixture) : DayJobTest(fixture)
{
	const string Link = "https://garrerex.example/checkin?placeId=";

	[Fact]
	public async Task ScanningMyDeskShowsItAndChecksIn()
	{
		try
		{
			var found = await Scan(Link + "CZ-PRG-F1-D001");
			Assert.Contains("D001, Open space A, Floor 1 Praha Pankrác, Česko", found);
			Assert.Contains("QR code found. You booked (whole day)", found);
			Assert.DoesNotContain("<Check in> [disabled]", found);

			var checkedIn = await On("tap", "<Check in>");
			Assert.Contains("<Check in> [disabled]", checkedIn);
			var at = await Locked(s => s.Bookings.Single(b => b.UserId == JanId(s) && b.PlaceId == "CZ-PRG-F1-D001" && b.From.Date == DateTime.Today).CheckInDate);
			Assert.NotNull(at);
			Assert.Contains($"Checked in {at:HH:mm}", checkedIn);
			Assert.Contains("whole day | Checked in | Office", await Run("go MainPage"));
		}
		finally
		{
			// Today's booking as the other tests know it: not checked in.
			await Locked(s =>
			{
				foreach (var b in s.Bookings.Where(b => b.UserId == JanId(s) && b.From.Date == DateTime.Today))
					b.CheckInDate = null;
				return 0;
			});
			await Run("go MainPage");
			await On("refresh", "pull to refresh");
		}
	}

	[Fact]
	public async Task ScanningADeskThatIsNotMineSaysSoAndOffersNoCheckIn()
	{
		var screen = await Scan(Link + "CZ-PRG-F1-D002");

		Assert.Contains("D002, Open space A, Floor 1 Praha Pankrác, Česko", screen);
		Assert.Contains("This is not your booked place. You booked D001, Open space A, Floor 1", screen);
		Assert.Contains("<Check in> [disabled]", screen);
	}

	[Theory]
	[InlineData("hello world", "Invalid QR code")]
	[InlineData("https://garrerex.example/about", "Invalid QR code")]
	[InlineData(Link + "CZ-PRG-F1-X999", "Place not found")]
	public async Task ATextThatIsNoDesksCodeIsRefused(string text, string message)
	{
		var screen = await Scan(text);

		Assert.Contains(message, screen);
		Assert.Contains("<Check in> [disabled]", screen);
	}

	/// <summary>
	/// The phone started with a check-in link (its launch intent's data), as a second phone: one app runs per process.
	/// It runs on the test's framework and assemblies (the test's output holds the phone's). The link's query reaches the page lower-cased.
	/// </summary>
	[Fact]
	public async Task ALinkOpensTheCheckInPageOnItsPlace()
	{
		var dotnet = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? Environment.ProcessPath! : "dotnet";
		var tests = typeof(CheckinTests).Assembly.Location;
		var start = new ProcessStartInfo(dotnet) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (var arg in new[] { "exec", "--runtimeconfig", Path.ChangeExtension(tests, ".runtimeconfig.json"), "--depsfile", Path.ChangeExtension(tests, ".deps.json"),
			typeof(Phone.PhoneSession).Assembly.Location, "--link", Link + "CZ-PRG-F1-D001" })
			start.ArgumentList.Add(arg);
		start.Environment["GARREREX_ACCOUNT"] = PhoneFixture.Approver;
		using var phone = Process.Start(start)!;
		string output;
		try
		{
			_ = phone.StandardError.ReadToEndAsync();
			await phone.StandardInput.WriteLineAsync("quit");
			output = await phone.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(90));
			await phone.WaitForExitAsync();
		}
		finally
		{
			if (!phone.HasExited)
				phone.Kill(true);
		}

		var screen = output[output.IndexOf("== ")..];
		Assert.StartsWith("== CheckinPage ==", screen);
		Assert.Contains("cz-prg-f1-d001", screen);
		Assert.Contains("D001, Open space A, Floor 1 Praha Pankrác, Česko", screen);
		Assert.Contains("QR code found. You booked (whole day)", screen);
	}

	/// <summary>The check-in page's camera (scanning again) sees <paramref name="text"/>.</summary>
	async Task<string> Scan(string text)
	{
		var screen = await Run("go Check-in");
		if (screen.Contains("<Scan again>"))
			await On("tap", "<Scan again>");
		return await Run("scan " + text);
	}
}
