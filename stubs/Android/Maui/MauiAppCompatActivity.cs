// Stand-in for MAUI's Android activity (Microsoft.Maui.MauiAppCompatActivity, only in MAUI's
// Android build). OnCreate first raises the registered Android OnCreate lifecycle events, as
// Android does inside the activity's base OnCreate, then makes the app's Window, gives the
// application, window and every page a handler whose MauiContext answers from the app's services
// (plus the animation manager and the alert presenter) and makes the page of the current
// ShellContent. Open alerts are listed in Alerts until answered. A WebView's
// URL is loaded as a browser would (with its cookies) and its Navigating/Navigated events raised;
// Loaded tells the loaded page's title, or that loading failed and its status.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui;

public class MauiAppCompatActivity : Activity
{
	const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

	static readonly ConditionalWeakTable<WebView, string> loaded = new();
	readonly List<AlertArguments> alerts = new();
	IMauiContext? mauiContext;

	/// <summary>The alerts on screen, the newest last; each goes away when its Result is set.</summary>
	public IReadOnlyList<AlertArguments> Alerts => alerts;

	/// <summary>What the WebView loaded last: "title: ..." of the page, or "failed: ..." with the status.</summary>
	public static string? Loaded(WebView web) => loaded.TryGetValue(web, out var text) ? text : null;

	/// <summary>Raised on the main thread when an alert comes up.</summary>
	public event Action<AlertArguments>? AlertShown;

	protected override void OnCreate(Bundle? savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		var app = MauiApplication.Current;
		var lifecycle = app.Services.GetService<ILifecycleEventService>();
		foreach (var onCreate in lifecycle?.GetEventDelegates<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate)) ?? [])
			onCreate(this, savedInstanceState);

		mauiContext = new ActivityContext(new ActivityServices(app.Services, this));
		var window = app.Application.CreateWindow(new ActivationState(mauiContext));
		window.Handler = new PhoneHandler(mauiContext);
		if (window is Element element)
		{
			element.DescendantAdded += (_, e) => OnElementAdded(e.Element);
			foreach (var descendant in element.GetVisualTreeDescendants())
				OnElementAdded(descendant as Element);
			if (window.Content is Shell shell)
			{
				shell.PropertyChanged += (_, e) =>
				{
					if (e.PropertyName is nameof(Shell.CurrentItem) or nameof(Shell.CurrentState))
						ShowCurrentContent(shell);
				};
				ShowCurrentContent(shell);
			}
		}
		window.Created();
		window.Activated();
	}

	void OnElementAdded(Element? element)
	{
		if (element is Page page && page.Handler == null)
			page.Handler = new PhoneHandler(mauiContext!);
		if (element is WebView web)
		{
			web.PropertyChanged += (_, e) =>
			{
				if (e.PropertyName == nameof(WebView.Source))
					Load(web);
			};
			Load(web);
		}
	}

	/// <summary>The browser loads a WebView's URL (with its Cookies) and reports the navigation.</summary>
	static async void Load(WebView web)
	{
		if (web.Source is not UrlWebViewSource { Url: { } url } source)
			return;
		var controller = (IWebViewController)web;
		var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
		controller.SendNavigating(navigating);
		if (navigating.Cancel)
			return;
		var result = WebNavigationResult.Success;
		loaded.Remove(web);
		if (url != "about:blank")
		{
			string text;
			try
			{
				using var client = new HttpClient(new HttpClientHandler { CookieContainer = web.Cookies ?? new() });
				using var response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode)
					text = "title: " + WebUtility.HtmlDecode(Regex.Match(await response.Content.ReadAsStringAsync(), "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value);
				else
				{
					result = WebNavigationResult.Failure;
					text = $"failed: {(int)response.StatusCode} {response.ReasonPhrase}";
				}
			}
			catch (Exception e) when (e is HttpRequestException or InvalidOperationException or TaskCanceledException)
			{
				result = WebNavigationResult.Failure;
				text = "failed: " + e.Message;
			}
			if (web.Source == source)
				loaded.AddOrUpdate(web, text);
		}
		controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
	}

	/// <summary>Shell builds the page of a ShellContent when the platform shows it.</summary>
	static void ShowCurrentContent(Shell shell)
	{
		if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
			content.GetOrCreateContent();
	}

	Task<bool> ShowAlert(Page page, AlertArguments alert)
	{
		alerts.Add(alert);
		alert.Result.Task.ContinueWith(_ => alerts.Remove(alert), TaskContinuationOptions.ExecuteSynchronously);
		AlertShown?.Invoke(alert);
		return alert.Result.Task;
	}

	sealed class ActivityContext(IServiceProvider services) : IMauiContext
	{
		public IServiceProvider Services => services;

		public IMauiHandlersFactory Handlers => services.GetRequiredService<IMauiHandlersFactory>();
	}

	/// <summary>The app's services plus what the platform adds for its window.</summary>
	sealed class ActivityServices(IServiceProvider app, MauiAppCompatActivity activity) : IKeyedServiceProvider
	{
		readonly IAnimationManager animations = new AnimationManager(new LooperTicker(Looper.MainLooper));

		public object? GetService(Type serviceType) =>
			serviceType == typeof(IAnimationManager) ? animations : app.GetService(serviceType);

		public object? GetKeyedService(Type serviceType, object? serviceKey) =>
			serviceKey is AlertKey && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
				? (Func<Page, AlertArguments, Task<bool>>)activity.ShowAlert
				: (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

		public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
			GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for type '{serviceType}' with key '{serviceKey}'.");
	}
}
