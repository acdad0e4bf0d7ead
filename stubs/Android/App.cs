// Stand-in for Android.App (Mono.Android; no Android SDK here): the activity, its result codes,
// the manifest attributes and the notification manager. The OS's calls into an activity are
// reached through the public Launch/DeliverNewIntent/DeliverActivityResult members.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App;

public class Activity : Context
{
	public Intent? Intent { get; set; }

	/// <summary>The OS starts the activity with <paramref name="intent"/>.</summary>
	public void Launch(Intent intent, Bundle? savedInstanceState = null)
	{
		Intent = intent;
		OnCreate(savedInstanceState);
	}

	/// <summary>The OS hands a new intent to the running activity (Intent is left as it was).</summary>
	public void DeliverNewIntent(Intent intent) => OnNewIntent(intent);

	/// <summary>The OS returns the result of an activity started for a result.</summary>
	public void DeliverActivityResult(int requestCode, Result resultCode, Intent? data) => OnActivityResult(requestCode, resultCode, data);

	protected virtual void OnCreate(Bundle? savedInstanceState) { }

	protected virtual void OnNewIntent(Intent? intent) { }

	protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data) { }
}

public enum Result
{
	Canceled = 0,
	Ok = -1,
	FirstUser = 1,
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
	public string? Name { get; set; }

	public bool MainLauncher { get; set; }

	public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
}

public enum NotificationImportance
{
	Default = 3,
	High = 4,
}

public sealed class NotificationChannel(string id, string name, NotificationImportance importance)
{
	public string Id => id;

	public string Name => name;

	public NotificationImportance Importance => importance;
}

public sealed class NotificationManager
{
	readonly Dictionary<string, NotificationChannel> channels = new();

	public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;

	public IList<NotificationChannel> NotificationChannels => channels.Values.ToList();
}
