// Stand-in for AndroidX.Core (Xamarin.AndroidX.Core): runtime permission checks and requests.
// The phone's user allows what is asked.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission(Context context, string permission) =>
			context.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			foreach (var permission in permissions)
				activity.GrantedPermissions.Add(permission);
		}
	}
}
