// Stand-in for Plugin.Firebase (not served here): Crashlytics. Nothing is ever sent from here; the
// stand-in only keeps whether collection is on.
namespace Plugin.Firebase.Crashlytics;

public static class CrossFirebaseCrashlytics
{
	public static FirebaseCrashlyticsImplementation Current { get; } = new();
}
