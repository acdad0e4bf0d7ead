// Stand-in for MAUI's Android application class (Microsoft.Maui.MauiApplication, only in MAUI's
// Android build). OnCreate does the platform's part before the app's CreateMauiApp: the main-thread
// dispatcher, the Essentials the app calls, the named font sizes; then it makes the Application.
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using System.Reflection;

namespace Microsoft.Maui;

public abstract class MauiApplication : Android.Content.Context, IPlatformApplication
{
	protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
	{
	}

	public static MauiApplication Current { get; private set; } = null!;

	public IServiceProvider Services { get; private set; } = null!;

	public IApplication Application { get; private set; } = null!;

	protected abstract MauiApp CreateMauiApp();

	/// <summary>The OS creates the application process; runs on the main thread (Looper.MainLooper).</summary>
	public virtual void OnCreate()
	{
		Current = this;
		IPlatformApplication.Current = this;
		var looper = Looper.MainLooper;
		DispatcherProvider.SetCurrent(new LooperDispatcher(looper));
		SetEssential(typeof(ApplicationModel.AppInfo), new PhoneAppInfo(GetType().Assembly, PackageName));
		SetEssential(typeof(Networking.Connectivity), new PhoneConnectivity());
		typeof(ApplicationModel.MainThread).GetMethod("SetCustomImplementation", BindingFlags.NonPublic | BindingFlags.Static)!
			.Invoke(null, [(Func<bool>)(() => looper.IsCurrentThread), (Action<Action>)looper.Post]);
		Controls.DependencyService.RegisterSingleton<IFontNamedSizeService>(new NamedFontSizes());

		var mauiApp = CreateMauiApp();
		Services = mauiApp.Services;
		Application = Services.GetRequiredService<IApplication>();
		Application.Handler = new PhoneHandler(new MauiContext(Services));
	}

	static void SetEssential(Type essential, object implementation) =>
		essential.GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [implementation]);
}
