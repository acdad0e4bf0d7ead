// The phone: it launches the app (MainApplication, then MainActivity with the launch intent), shows
// the current screen as text (Screen) and acts on it one command at a time, as a finger, the camera
// and the notification shade would. All app code runs on the main thread (Looper.MainLooper); a
// command returns once the app has settled: no HTTP request under way and the screen unchanged for
// Quiet. Alerts and crashes are said (Output, Messages) as they come.
using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Runtime;
using GarreRex;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Phone;

public sealed class PhoneSession
{
	static PhoneSession? current;

	readonly Looper looper = Looper.MainLooper;
	readonly List<string> messages = new();
	Screen? screen;

	PhoneSession(Action<string>? output) => Output += output;

	public MauiApplication Application { get; private set; } = null!;

	public MauiAppCompatActivity Activity { get; private set; } = null!;

	public Window Window => (Window)Application.Application.Windows[0];

	/// <summary>The page on the screen: the top modal page, else the shell's current page.</summary>
	public Page CurrentPage => OnMainThread(() => Screen.CurrentPage(Window)!);

	/// <summary>How long the screen must stay unchanged (with no HTTP request under way) for the app to count as settled.</summary>
	public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(700);

	/// <summary>The longest a command waits for the app to settle.</summary>
	public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

	/// <summary>What the phone says as it comes: alerts, crashes, failed navigation.</summary>
	public event Action<string>? Output;

	public IReadOnlyList<string> Messages { get { lock (messages) return messages.ToList(); } }

	/// <summary>Launches the app; <paramref name="link"/> becomes the launch intent's data (an app link).</summary>
	public static async Task<PhoneSession> StartAsync(string? link = null, Action<string>? output = null)
	{
		HttpActivity.Start();
		var session = new PhoneSession(output);
		if (Interlocked.Exchange(ref current, session) == null)
			Looper.MainLooper.UnhandledException += e => current?.Say($"!! CRASH {e.GetType().Name}: {e.Message}");
		await session.looper.RunAsync(() =>
		{
			session.Application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			session.Application.OnCreate();
			var activity = new MainActivity();
			session.Activity = activity;
			activity.AlertShown += alert => session.Say(Screen.AlertText(alert));
			activity.Launch(link == null
				? new Intent("android.intent.action.MAIN", null)
				: new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse(link)));
			return 0;
		});
		await session.SettleAsync();
		return session;
	}

	/// <summary>Runs <paramref name="func"/> on the app's main thread and waits for it.</summary>
	public T OnMainThread<T>(Func<T> func) => looper.IsCurrentThread ? func() : looper.RunAsync(func).GetAwaiter().GetResult();

	/// <summary>The screen as text; the numbers in it are the ones the next command refers to.</summary>
	public string Show() => OnMainThread(() =>
	{
		screen = new Screen(Window, Activity.Alerts);
		return screen.Text;
	});

	/// <summary>Runs one command line, waits until the app settles and returns the reply and the screen.</summary>
	public async Task<string> RunAsync(string commandLine)
	{
		var parts = commandLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		var command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "show";
		var rest = parts.Length > 1 ? parts[1].Trim() : "";
		var reply = "";
		if (command != "show")
		{
			try { reply = await looper.RunAsync(() => Execute(command, rest)); }
			catch (Exception e) { reply = $"error: {(e.InnerException ?? e).Message}"; }
		}
		await SettleAsync();
		return (reply.Length > 0 ? reply + Environment.NewLine : "") + Show();
	}

	/// <summary>Waits until no HTTP request is under way and the screen has not changed for Quiet (at most Timeout).</summary>
	public async Task SettleAsync()
	{
		var deadline = DateTime.UtcNow + Timeout;
		string? last = null;
		var since = DateTime.UtcNow;
		while (DateTime.UtcNow < deadline)
		{
			var text = await looper.RunAsync(() => new Screen(Window, Activity.Alerts).Text);
			if (text != last || HttpActivity.InFlight > 0)
			{
				last = text;
				since = DateTime.UtcNow;
			}
			else if (DateTime.UtcNow - since >= Quiet)
				return;
			await Task.Delay(50);
		}
	}

	string Execute(string command, string rest)
	{
		switch (command)
		{
			case "go": return Go(rest);
			case "back": return ((IWindow)Window).BackButtonClicked() ? "" : "nothing to go back to (the phone would leave the app)";
			case "scan": return Scan(rest);
			case "notify": return Notify(rest);
			case "answer": return Answer(rest);
			case "tap" or "hold" or "type" or "pick" or "refresh": break;
			default: return $"unknown command: {command}";
		}
		var args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		screen ??= new Screen(Window, Activity.Alerts);
		if (args.Length == 0 || !int.TryParse(args[0], out var number) || number < 1 || number > screen.Targets.Count)
			return $"usage: {command} N{(command is "type" or "pick" ? " VALUE" : "")}, N a number on the screen";
		var target = screen.Targets[number - 1];
		if (target.Element is VisualElement { IsEnabled: false } || target.Element.Parent?.Parent is SwipeView { IsEnabled: false })
			return $"{number} is disabled";
		var value = args.Length > 1 ? args[1] : "";
		return command switch
		{
			"tap" => Tap(target),
			"hold" => target.Item != null ? Call(target.Owner!, "LongPressItem", target.Item) : "nothing to hold there",
			"type" => Type(target.Element, value),
			"pick" => Pick(target.Element, value),
			_ => Refresh(target.Element),
		};
	}

	string Tap(Target target)
	{
		if (target.Item != null)
			return Call(target.Owner!, "TapItem", target.Item);
		switch (target.Element)
		{
			case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
				foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList())
					typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
						.Invoke(tap, [view, null]);
				return "";
			case Button or ImageButton:
				((IButtonController)target.Element).SendClicked();
				return "";
			case CheckBox checkBox:
				checkBox.IsChecked = !checkBox.IsChecked;
				return "";
			case Switch toggle:
				toggle.IsToggled = !toggle.IsToggled;
				return "";
			case RadioButton radio:
				radio.IsChecked = true;
				return "";
			case SwipeItem swipe:
				((Microsoft.Maui.ISwipeItem)swipe).OnInvoked();
				return "";
			default:
				return "nothing happens (type, pick or refresh it)";
		}
	}

	static string Type(Element element, string text)
	{
		switch (element)
		{
			case Entry entry:
				entry.Text = text;
				entry.SendCompleted();
				return "";
			case Editor editor:
				editor.Text = text;
				editor.SendCompleted();
				return "";
			case SearchBar searchBar:
				searchBar.Text = text;
				((ISearchBarController)searchBar).OnSearchButtonPressed();
				return "";
			default:
				return "nothing to type into there";
		}
	}

	static string Pick(Element element, string value)
	{
		switch (element)
		{
			case Picker picker:
				var options = Enumerable.Range(0, ((IPicker)picker).GetCount()).Select(((IPicker)picker).GetItem).ToList();
				var index = options.IndexOf(value);
				if (index < 0)
					index = options.FindIndex(o => string.Equals(o, value, StringComparison.CurrentCultureIgnoreCase));
				if (index < 0)
					return $"no option \"{value}\"";
				picker.SelectedIndex = index;
				return "";
			case DatePicker datePicker when DateTime.TryParse(value, CultureInfo.InvariantCulture, out var date):
				datePicker.Date = date.Date;
				return "";
			case TimePicker timePicker when TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out var time):
				timePicker.Time = time;
				return "";
		}
		if (Screen.Member(element, "Pick", typeof(DateTime)) is { } pickDate)
			return !DateTime.TryParse(value, CultureInfo.InvariantCulture, out var day) ? $"not a date: {value}"
				: pickDate.Invoke(element, [day.Date]) is true ? "" : $"{value} cannot be picked";
		if (Screen.Member(element, "Pick", typeof(string)) is { } pickText)
			return pickText.Invoke(element, [value]) is true ? "" : $"no option \"{value}\"";
		if (element.GetType().GetProperty("SelectedItemIndex") is { } selected && element.GetType().GetProperty("Items")?.GetValue(element) is System.Collections.IList tabs)
		{
			var tab = tabs.Cast<object>().ToList().FindIndex(t => string.Equals(t.GetType().GetProperty("HeaderText")?.GetValue(t) as string, value, StringComparison.CurrentCultureIgnoreCase));
			if (tab < 0)
				return $"no tab \"{value}\"";
			selected.SetValue(element, tab);
			return "";
		}
		return $"nothing to pick there, or not a value for it: {value}";
	}

	static string Refresh(Element element)
	{
		if (element is RefreshView refreshView)
		{
			refreshView.IsRefreshing = true;
			return "";
		}
		return Screen.Member(element, "Refresh") != null ? Call(element, "Refresh") : "nothing to refresh there";
	}

	static string Call(Element element, string method, params object[] args)
	{
		var result = Screen.Member(element, method, args.Select(_ => typeof(object)).ToArray())!.Invoke(element, args);
		return result is false ? "nothing happens" : "";
	}

	string Go(string route)
	{
		if (Window.Page is not Shell shell)
			return "no menu here";
		var item = Screen.FlyoutItems(shell).FirstOrDefault(i =>
			string.Equals(Screen.Route(i), route, StringComparison.OrdinalIgnoreCase) || string.Equals(i.Title, route, StringComparison.CurrentCultureIgnoreCase));
		if (item is { IsEnabled: false })
			return $"{item.Title} is disabled";
		if (item != null)
			((IShellController)shell).OnFlyoutItemSelected(item);
		else
			Fire(shell.GoToAsync(route));
		return "";
	}

	string Scan(string text)
	{
		var camera = Screen.Shown(Screen.CurrentPage(Window)!).FirstOrDefault(e => Screen.Member(e, "Scan", typeof(string)) != null);
		if (camera == null)
			return "no camera on the screen";
		return Screen.Member(camera, "Scan", typeof(string))!.Invoke(camera, [text]) is true ? "" : "the camera is not detecting";
	}

	/// <summary>A tapped notification: its KEY=VALUE data (a value runs up to the next KEY=) reach the activity as intent extras.</summary>
	string Notify(string data)
	{
		// KEY=VALUE pairs; a value runs up to the next KEY=, or is quoted with ' (so it may hold = itself).
		var extras = System.Text.RegularExpressions.Regex.Matches(data, @"(\w+)=(?:'([^']*)'|(\S+(?:\s+(?!\w+=)\S+)*))")
			.Select(m => (Key: m.Groups[1].Value, Value: m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value)).ToList();
		if (extras.Count == 0)
			return "usage: notify KEY=VALUE...";
		var intent = new Intent();
		foreach (var (key, value) in extras)
			intent.PutExtra(key, value);
		Activity.DeliverNewIntent(intent);
		return "";
	}

	string Answer(string answer)
	{
		if (Activity.Alerts.LastOrDefault() is not { } alert)
			return "no alert is open";
		if (answer is not ("yes" or "no"))
			return "usage: answer yes|no";
		alert.SetResult(answer == "yes" && alert.Accept != null);
		return "";
	}

	void Fire(Task task) =>
		task.ContinueWith(t => Say($"!! {t.Exception!.InnerException!.Message}"), TaskContinuationOptions.OnlyOnFaulted);

	void Say(string message)
	{
		lock (messages)
			messages.Add(message);
		Output?.Invoke(message);
	}
}
