/*
 * Wires Firebase into a MAUI app. Each time the Android activity is created it initialises the
 * Firebase SDK. On the first creation only, it turns off Crashlytics collection and attaches a
 * handler for tapped push notifications. That handler makes sure the notification data holds a
 * "wayaround" marker, parsing a link out of the body when needed, then reads a route key from the
 * data and navigates the shell to the matching page. The auth plugin is also registered as a
 * singleton.
 */
using Microsoft.Maui.LifecycleEvents;
using Plugin.Firebase.Auth;
using Plugin.Firebase.Core.Platforms.Android;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.Crashlytics;
using System.Text.RegularExpressions;

namespace GarreRex.Extentions;

public static class FirebaseExtetion
{
	public static bool FireBaseRegistred { get; set; }

	public static MauiAppBuilder RegisterFirebaseServices(this MauiAppBuilder builder)
	{
		// Firebase is initialised when the Android activity is created, so the native SDK is only
		// ready after that event, not when this method returns; Crashlytics and messaging are set
		// up there, once.
		builder.ConfigureLifecycleEvents(events => {
			events.AddAndroid(android => android.OnCreate((activity, _) =>
			{
				CrossFirebase.Initialize(activity);
				// Initialize runs on every activity creation, but the flag stops the tap handler
				// from being attached again when the activity is recreated, which would navigate
				// twice per tap.
				if (FireBaseRegistred) return;
				CrossFirebaseCrashlytics.Current.SetCrashlyticsCollectionEnabled(false);
				FireBaseRegistred = true;
				SetNotificationHandler();
			}));
		});

		builder.Services.AddSingleton<IFirebaseAuth>(_ => CrossFirebaseAuth.Current);
		return builder;
	}

	static Plugin.Firebase.Bundled.Shared.CrossFirebaseSettings CreateCrossFirebaseSettings()
	{
		return new Plugin.Firebase.Bundled.Shared.CrossFirebaseSettings(
		true,
		true,
		true,
		false,
		false,
		false,
		false,
		false,
		false,
		null
		);
	}

	static void SetNotificationHandler()
	{
		CrossFirebaseCloudMessaging.Current.NotificationTapped += async (sender, args) =>
		{
			var notifyobj = args.Notification;
			try
			{
				// A failed lookup means the marker is absent, so the link is pulled from the body
				// instead.
				var test = notifyobj.Data["wayaround"];
			}
			catch
			{
				ExctractUrlFromNotifyBody(notifyobj);
			}

			// getUrl returns an empty string when neither key exists, so no case matches and
			// nothing navigates.
			switch (getUrl(notifyobj))
			{
				case "approvals":
					await AppShell.Current.GoToAsync(nameof(GarreRex.Pages.ApprovalPage));
					break;
				case "requests":
					await AppShell.Current.GoToAsync(nameof(GarreRex.Pages.WhereISitPage));
					break;
			}
		};
	}

	[Obsolete("temporary solution till API send me url in Data")]
	static string getUrl(Plugin.Firebase.CloudMessaging.FCMNotification notification)
	{
		string s = string.Empty;
		try
		{
			s = notification.Data["url"];
		}
		catch
		{
			try
			{
				s = notification.Data["WayaroundUrl"];
			}
			catch
			{

			}
		}
		return s;
	}

	[Obsolete("temporary solution till API send me url in Data")]
	private static void ExctractUrlFromNotifyBody(FCMNotification notification)
	{
		// The greedy [^"]+ runs up to the last slash inside the quotes, so href="x/y/approvals"
		// captures "approvals".
		string pattern = "<a.*?href=\"[^\"]+/(.*?)\".*?>.*?</a>";
		var mx = Regex.Matches(notification.Body, pattern);
		string url = mx.Count > 0 ? mx[0].Groups[1].Value : null;

		if (mx.Count > 0)
		{
			notification.Data.Add("WayaroundUrl", url);
		}
		// The marker is added even when no link matched, so a later tap on the same notification
		// skips parsing.
		notification.Data.Add("wayaround", "T");

	}
}
