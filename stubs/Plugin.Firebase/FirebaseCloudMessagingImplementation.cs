// Stand-in for Plugin.Firebase (not served here): cloud messaging. The device token is made here,
// once per process. A tapped notification reaches the app as an Android intent (OnNewIntent):
// each string extra KEY=VALUE becomes a Data entry, except the extras "body" and "title", which are
// the notification's Body and Title. An intent without extras is not a notification.
using Android.Content;

namespace Plugin.Firebase.CloudMessaging;

public class FirebaseCloudMessagingImplementation
{
	const string BodyKey = "body";
	const string TitleKey = "title";

	static readonly string token = Guid.NewGuid().ToString("N");

	public static string? ChannelId { get; set; }

	public static int SmallIconRef { get; set; }

	public event EventHandler<FCMNotificationTappedEventArgs>? NotificationTapped;

	public Task CheckIfValidAsync() => Task.CompletedTask;

	public Task<string> GetTokenAsync() => Task.FromResult(token);

	public static void OnNewIntent(Intent? intent)
	{
		var extras = intent?.Extras;
		if (extras is null || extras.KeySet().Count == 0)
			return;

		var notification = new FCMNotification(extras.GetString(BodyKey) ?? string.Empty, extras.GetString(TitleKey) ?? string.Empty);
		foreach (var key in extras.KeySet().Where(k => k != BodyKey && k != TitleKey))
			notification.Data.Add(key, extras.GetString(key) ?? string.Empty);

		var current = CrossFirebaseCloudMessaging.Current;
		current.NotificationTapped?.Invoke(current, new FCMNotificationTappedEventArgs(notification));
	}
}
