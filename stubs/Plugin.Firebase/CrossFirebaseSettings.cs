// Stand-in for Plugin.Firebase (not served here): which Firebase services to start. The app builds
// one in a method it never calls, so nothing reads it.
namespace Plugin.Firebase.Bundled.Shared;

public class CrossFirebaseSettings
{
	public CrossFirebaseSettings(bool isAnalyticsEnabled, bool isAuthEnabled, bool isCloudMessagingEnabled,
		bool isCrashlyticsEnabled, bool isDynamicLinksEnabled, bool isFirestoreEnabled, bool isFunctionsEnabled,
		bool isRemoteConfigEnabled, bool isStorageEnabled, string? googleRequestIdToken)
	{
	}
}
