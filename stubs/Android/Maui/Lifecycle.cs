// Stand-in for MAUI's Android lifecycle events (Microsoft.Maui.LifecycleEvents, only in MAUI's
// Android build): AddAndroid and OnCreate, which MauiAppCompatActivity.OnCreate raises.
using Android.App;
using Android.OS;

namespace Microsoft.Maui.LifecycleEvents;

public interface IAndroidLifecycleBuilder : ILifecycleBuilder
{
}

public static class AndroidLifecycle
{
	public delegate void OnCreate(Activity activity, Bundle? savedInstanceState);
}

public static class AndroidLifecycleExtensions
{
	public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
	{
		configureDelegate(new AndroidLifecycleBuilder(builder));
		return builder;
	}

	public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
	{
		lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
		return lifecycle;
	}

	sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
	{
		public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
	}
}
