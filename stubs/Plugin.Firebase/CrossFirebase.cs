// Stand-in for Plugin.Firebase (not served here): start-up on Android, called from the activity's
// OnCreate lifecycle event. It keeps the activity Firebase was started with.
namespace Plugin.Firebase.Core.Platforms.Android;

public static class CrossFirebase
{
	public static global::Android.App.Activity? Activity { get; private set; }

	public static void Initialize(global::Android.App.Activity activity) => Activity = activity;
}
