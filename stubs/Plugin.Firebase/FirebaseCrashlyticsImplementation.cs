// Stand-in for Plugin.Firebase (not served here): the Crashlytics object, collection on or off.
namespace Plugin.Firebase.Crashlytics;

public class FirebaseCrashlyticsImplementation
{
	public bool IsCrashlyticsCollectionEnabled { get; private set; } = true;

	public void SetCrashlyticsCollectionEnabled(bool enabled) => IsCrashlyticsCollectionEnabled = enabled;
}
