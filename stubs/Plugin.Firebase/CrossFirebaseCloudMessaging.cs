// Stand-in for Plugin.Firebase (not served here): the app's entry to cloud messaging.
namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
	public static FirebaseCloudMessagingImplementation Current { get; } = new();
}
