// Stand-in for the Android parts of MAUI (only in MAUI's Android build) that MauiApplication and
// MauiAppCompatActivity put in place: the main-thread dispatcher, app info and connectivity as
// the OS reports them, named font sizes, the animation ticker and the handler that ties an
// element to its MauiContext (there is no native view behind it).
using Android.OS;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using System.Reflection;

namespace Microsoft.Maui;

sealed class LooperDispatcher(Looper looper) : IDispatcher, IDispatcherProvider
{
	public bool IsDispatchRequired => !looper.IsCurrentThread;

	public bool Dispatch(Action action)
	{
		looper.Post(action);
		return true;
	}

	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		looper.PostDelayed(delay, action);
		return true;
	}

	public IDispatcherTimer CreateTimer() => new LooperTimer(looper);

	public IDispatcher? GetForCurrentThread() => this;

	sealed class LooperTimer(Looper looper) : IDispatcherTimer
	{
		Timer? timer;

		public TimeSpan Interval { get; set; }

		public bool IsRepeating { get; set; } = true;

		public bool IsRunning => timer != null;

		public event EventHandler? Tick;

		public void Start()
		{
			Stop();
			var period = Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
			timer = new Timer(_ => looper.Post(OnTick), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
		}

		public void Stop()
		{
			timer?.Dispose();
			timer = null;
		}

		void OnTick()
		{
			if (timer == null)
				return;
			if (!IsRepeating)
				Stop();
			Tick?.Invoke(this, EventArgs.Empty);
		}
	}
}

sealed class PhoneAppInfo(Assembly app, string packageName) : IAppInfo
{
	public string PackageName => packageName;

	public string Name => app.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? app.GetName().Name!;

	public string VersionString => (app.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? Version.ToString()).Split('+')[0];

	public Version Version => app.GetName().Version ?? new Version(1, 0);

	public string BuildString => Version.Build.ToString();

	/// <summary>
	/// Does nothing in this stub, while MAUI's Android version opens the app's system settings
	/// page.
	/// </summary>
	public void ShowSettingsUI() { }

	/// <summary>
	/// Always Light here; MAUI on Android reads the theme from the device's current UI mode.
	/// </summary>
	public AppTheme RequestedTheme => AppTheme.Light;

	public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

	public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class PhoneConnectivity : IConnectivity
{
	/// <summary>
	/// Always reports internet over WiFi and never raises ConnectivityChanged, unlike MAUI, which
	/// follows the device's real network state.
	/// </summary>
	public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];

	public NetworkAccess NetworkAccess => NetworkAccess.Internet;

	public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

sealed class NamedFontSizes : IFontNamedSizeService
{
	public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
	{
		NamedSize.Micro => 10,
		NamedSize.Caption => 12,
		NamedSize.Small => 14,
		NamedSize.Body or NamedSize.Subtitle => 16,
		NamedSize.Medium => 18,
		NamedSize.Large => 22,
		NamedSize.Title => 24,
		NamedSize.Header => 96,
		_ => 14,
	};
}

/// <summary>Animation frames run on the main thread, about 60 a second.</summary>
sealed class LooperTicker(Looper looper) : ITicker
{
	Timer? timer;
	int frameQueued;

	public bool IsRunning => timer != null;

	public bool SystemEnabled => true;

	public int MaxFps { get; set; } = 60;

	public Action Fire { get; set; } = () => { };

	public void Start()
	{
		var frame = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
		timer ??= new Timer(_ =>
		{
			if (Interlocked.Exchange(ref frameQueued, 1) == 0)
				looper.Post(() =>
				{
					frameQueued = 0;
					Fire();
				});
		}, null, frame, frame);
	}

	public void Stop()
	{
		timer?.Dispose();
		timer = null;
	}
}

/// <summary>The handler of an application, window or page: it gives the element its MauiContext.</summary>
sealed class PhoneHandler(IMauiContext context) : IViewHandler
{
	public IMauiContext MauiContext => context;

	public IElement? VirtualView { get; private set; }

	IView? IViewHandler.VirtualView => VirtualView as IView;

	public object? PlatformView => null;

	public object? ContainerView => null;

	public bool HasContainer { get; set; }

	/// <summary>
	/// The context passed here is ignored and MauiContext stays the constructor's, whereas MAUI's
	/// handlers take the new one.
	/// </summary>
	public void SetMauiContext(IMauiContext mauiContext) { }

	public void SetVirtualView(IElement view) => VirtualView = view;

	public void UpdateValue(string property) { }

	public void Invoke(string command, object? args) { }

	public void DisconnectHandler() => VirtualView = null;

	public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;

	public void PlatformArrange(Rect frame) { }
}
