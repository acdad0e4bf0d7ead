// Stand-in for Android.Content (Mono.Android; no Android SDK here): the intent that starts or
// reaches an activity, and the context the activity is.
namespace Android.Content;

public class Context
{
	public const string NotificationService = "notification";

	readonly Dictionary<string, object> services = new() { [NotificationService] = new Android.App.NotificationManager() };

	internal HashSet<string> GrantedPermissions { get; } = new();

	public string PackageName => "com.garrerex.app";

	public object? GetSystemService(string name) => services.GetValueOrDefault(name);
}

public class Intent
{
	public Intent() { }

	public Intent(string? action, Android.Net.Uri? data)
	{
		Action = action;
		Data = data;
	}

	public string? Action { get; set; }

	public Android.Net.Uri? Data { get; set; }

	public string? DataString => Data?.ToString();

	public Android.OS.Bundle? Extras { get; private set; }

	public Intent PutExtra(string key, string? value)
	{
		(Extras ??= new Android.OS.Bundle()).PutString(key, value);
		return this;
	}
}
