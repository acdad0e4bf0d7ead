using Plugin.Firebase.CloudMessaging;
using Xunit;

namespace GarreRex.Tests;

/// <summary>Job 13: the device token registered by the start's sign-in; a tapped notification opens its page.</summary>
public class NotificationTests(PhoneFixture fixture) : JobTest(fixture)
{
	[Fact]
	public async Task TheStartSavesTheDeviceTokenAndATappedNotificationOpensItsPage()
	{
		// The start's sign-in found Firebase registered (a later sign-in would save the device too).
		await Run("go Settings");
		var log = await On("tap", "Local Log");
		await Run("back");
		Assert.DoesNotContain("Firebase wasn't registered by extension", log);
		var token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
		Assert.True(await ServerData.Locked(store =>
			store.Devices.Any(d => d.DeviceToken == token && d.UserId == store.FindUser(PhoneFixture.Approver)!.Id)));

		await Run("go MainPage");
		Assert.Contains("== Approvals (ApprovalPage) ==", await Opened(() => Run("notify url=approvals")));
		Assert.Contains("== Where I sit (WhereISitPage) ==", await Opened(() => Run("notify url=requests")));
		Assert.Contains("== Approvals (ApprovalPage) ==", await Opened(() => Run("notify title=Approval body='Petr asks for home office: <a href=\"https://garrerex.example/app/approvals\">open</a>'")));
		Assert.Contains("== Home (MainPage) ==", await Run("notify title=Reminder body=Nothing to open here"));
	}

	/// <summary>The page a notification opens; then its alerts are answered and the page is left.</summary>
	async Task<string> Opened(Func<Task<string>> notification)
	{
		var screen = await notification();
		for (var i = 0; i < 10 && Phone.Show().Contains("!! ALERT"); i++)
			await Run("answer no");
		await Run("back");
		return screen;
	}
}
