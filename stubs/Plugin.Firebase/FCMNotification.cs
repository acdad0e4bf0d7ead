// Stand-in for Plugin.Firebase (not served here): a received notification. Data's indexer throws
// for a missing key, which the app relies on.
namespace Plugin.Firebase.CloudMessaging;

public class FCMNotification(string body, string title)
{
	public string Body { get; } = body;

	public string Title { get; } = title;

	public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
}
