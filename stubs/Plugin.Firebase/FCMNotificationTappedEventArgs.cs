// Stand-in for Plugin.Firebase (not served here): the args of NotificationTapped.
namespace Plugin.Firebase.CloudMessaging;

public class FCMNotificationTappedEventArgs(FCMNotification notification) : EventArgs
{
	public FCMNotification Notification { get; } = notification;
}
