// What the phone's screen shows of the app at one moment, as text: the shell's title bar, the
// current page (hidden elements left out), the flyout menu and open alerts. Every element a
// finger can act on gets a number; Targets[N - 1] is what number N stands for.
using System.Collections;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Layouts;

namespace Phone;

/// <summary>A numbered thing on the screen: an element, or an item of a collection (Owner) shown by Element.</summary>
sealed record Target(Element Element, object? Item = null, Element? Owner = null);

sealed class Screen
{
	readonly List<Target> targets = new();
	readonly Stack<(Element Owner, HashSet<object> Items)> collections = new();

	public Screen(Window window, IReadOnlyList<AlertArguments> alerts)
	{
		var lines = new List<string>();
		var page = CurrentPage(window);
		var shell = window.Page as Shell;
		lines.Add(string.IsNullOrEmpty(page?.Title) ? $"== {page?.GetType().Name} ==" : $"== {page.Title} ({page.GetType().Name}) ==");
		if (page != null && shell != null && (Shell.GetTitleView(page) ?? Shell.GetTitleView(shell)) is { } titleView)
			lines.Add("title: " + Join(Walk(titleView)));
		if (page != null)
			lines.AddRange(Walk(page));
		if (shell != null)
			lines.Add("menu: " + string.Join(", ", FlyoutItems(shell).Select(i =>
				i.Title + (Route(i) is { } route ? $" ({route})" : "") + (i.IsEnabled ? "" : " [disabled]"))));
		foreach (var alert in alerts)
			lines.Add(AlertText(alert));
		Text = string.Join(Environment.NewLine, lines.Where(l => l.Length > 0));
	}

	public string Text { get; }

	public IReadOnlyList<Target> Targets => targets;

	public static Page? CurrentPage(Window window) =>
		window.Navigation.ModalStack.LastOrDefault() ?? (window.Page as Shell)?.CurrentPage ?? window.Page;

	public static IEnumerable<ShellItem> FlyoutItems(Shell shell) => shell.Items.Where(i => i.FlyoutItemIsVisible && i.IsVisible);

	/// <summary>The route the app gave a flyout item (or its content); null when Shell made them all up.</summary>
	public static string? Route(ShellItem item) =>
		new[] { item.Route, item.CurrentItem?.Route, item.CurrentItem?.CurrentItem?.Route }
			.FirstOrDefault(r => r != null && !r.StartsWith("IMPL_") && !r.StartsWith("D_FAULT_"));

	/// <summary>The public method <paramref name="name"/> of a control that offers a gesture or an input (by name, as the stand-in controls offer them).</summary>
	public static MethodInfo? Member(object element, string name, params Type[] parameters) =>
		element.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, parameters);

	/// <summary>The elements shown under <paramref name="element"/> (hidden ones and what they hold left out).</summary>
	public static IEnumerable<Element> Shown(Element element) =>
		((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().Where(c => c is not VisualElement { IsVisible: false })
			.SelectMany(c => Shown(c).Prepend(c));

	public static string AlertText(AlertArguments alert) =>
		$"!! ALERT {alert.Title}: {alert.Message}" + (alert.Accept != null ? $" [yes: {alert.Accept}]" : "") + $" [no: {alert.Cancel}]";

	List<string> Walk(Element element)
	{
		if (element is VisualElement { IsVisible: false })
			return [];
		if (collections.TryPeek(out var collection) && element.BindingContext is { } context && collection.Items.Contains(context)
			&& element.Parent?.BindingContext != context)
		{
			var number = Number(new Target(element, context, collection.Owner));
			collections.Push((collection.Owner, new HashSet<object>()));
			var itemLines = Inner(element);
			collections.Pop();
			return [number + Join(itemLines) + (IsSelected(collection.Owner, context) ? " (selected)" : "")];
		}
		if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
		{
			var number = Number(new Target(element));
			return [number + Join(Inner(element))];
		}
		return Inner(element);
	}

	List<string> Inner(Element element)
	{
		switch (element)
		{
			case Label label:
				return [Clean(label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text)];
			case Button button:
				return [Number(button) + $"<{(string.IsNullOrEmpty(button.Text) ? ImageText(button.ImageSource) : Clean(button.Text))}>" + Disabled(button)];
			case ImageButton imageButton:
				return [Number(imageButton) + $"<{ImageText(imageButton.Source)}>" + Disabled(imageButton)];
			case Entry entry:
				return [Number(entry) + "entry " + InputText(entry.Text, entry.Placeholder, entry.IsPassword) + Disabled(entry)];
			case Editor editor:
				return [Number(editor) + "editor " + InputText(editor.Text, editor.Placeholder, false) + Disabled(editor)];
			case SearchBar searchBar:
				return [Number(searchBar) + "search " + InputText(searchBar.Text, searchBar.Placeholder, false) + Disabled(searchBar)];
			case CheckBox checkBox:
				return [Number(checkBox) + (checkBox.IsChecked ? "[x]" : "[ ]") + Disabled(checkBox)];
			case Switch toggle:
				return [Number(toggle) + (toggle.IsToggled ? "(on)" : "(off)") + Disabled(toggle)];
			case RadioButton radio:
				return [Number(radio) + (radio.IsChecked ? "(o) " : "( ) ") + radio.Content + Disabled(radio)];
			case Picker picker:
				var options = Enumerable.Range(0, ((IPicker)picker).GetCount()).Select(((IPicker)picker).GetItem).ToList();
				return [Number(picker) + $"{picker.Title}: \"{(picker.SelectedIndex >= 0 ? options[picker.SelectedIndex] : "")}\" {{{string.Join(" | ", options.Take(30))}{(options.Count > 30 ? " | ..." : "")}}}" + Disabled(picker)];
			case DatePicker datePicker:
				return [Number(datePicker) + $"date {datePicker.Date:yyyy-MM-dd}" + Disabled(datePicker)];
			case TimePicker timePicker:
				return [Number(timePicker) + $"time {timePicker.Time:hh\\:mm}" + Disabled(timePicker)];
			case Image image:
				return [ImageText(image.Source) is { Length: > 0 } source ? $"img:{source}" : ""];
			case WebView web:
				var cookies = web.Source is UrlWebViewSource { Url: { } url } && web.Cookies != null && Uri.TryCreate(url, UriKind.Absolute, out var uri)
					? string.Join(", ", web.Cookies.GetCookies(uri).Select(c => c.Name)) : "";
				return [$"web: {(web.Source as UrlWebViewSource)?.Url ?? (web.Source is HtmlWebViewSource ? "(html)" : "")}" + (cookies.Length > 0 ? $" (cookies: {cookies})" : "")
					+ (Microsoft.Maui.MauiAppCompatActivity.Loaded(web) is string loaded ? $" [{loaded}]" : "")];
			case ActivityIndicator indicator:
				return [indicator.IsRunning ? "(loading)" : ""];
			case SwipeView swipe:
				var swipeLines = swipe.Content != null ? Walk(swipe.Content) : [];
				var swipeItems = new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }
					.SelectMany(items => items?.OfType<SwipeItem>() ?? []).Where(i => i.IsVisible)
					.Select(i => Number(i) + $"swipe <{i.Text}>" + (swipe.IsEnabled ? "" : " [disabled]"));
				return [.. swipeLines, .. swipeItems];
			case RefreshView refresh:
				return [Number(refresh) + "pull to refresh" + (refresh.IsRefreshing ? " (refreshing)" : ""), .. refresh.Content != null ? Walk(refresh.Content) : []];
		}
		if (Member(element, "TapItem", typeof(object)) != null && element.GetType().GetProperty("ItemsSource")?.GetValue(element) is var items)
		{
			var head = Member(element, "Refresh") != null && element.GetType().GetProperty("IsPullToRefreshEnabled")?.GetValue(element) is true
				? [Number(element) + "list, pull to refresh" + (element.GetType().GetProperty("IsRefreshing")?.GetValue(element) is true ? " (refreshing)" : "")]
				: new List<string>();
			collections.Push((element, new HashSet<object>((items as IEnumerable)?.Cast<object>() ?? [])));
			var listLines = Children(element);
			collections.Pop();
			return [.. head, .. listLines];
		}
		if (element.GetType().GetProperty("SelectedItemIndex")?.GetValue(element) is int selected
			&& element.GetType().GetProperty("Items")?.GetValue(element) is IList tabs)
		{
			var headers = tabs.Cast<object>().Select((t, i) => i == selected ? $"*{Header(t)}*" : Header(t));
			return [Number(element) + "tabs: " + string.Join(" | ", headers), .. tabs.Count > selected && selected >= 0 && tabs[selected] is Element page ? Walk(page) : []];
		}
		if (Member(element, "Pick", typeof(DateTime)) != null)
			return [Number(element) + "calendar: " + Join(Children(element))];
		return Children(element);
	}

	/// <summary>What a layout shows, a line per row: a Grid's row, or a horizontal stack, are one line when each part is.</summary>
	List<string> Children(Element element)
	{
		var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
		var rows = element switch
		{
			Grid => children.GroupBy(c => Grid.GetRow(c)).OrderBy(g => g.Key).Select(g => g.ToList()),
			HorizontalStackLayout or StackLayout { Orientation: StackOrientation.Horizontal } or FlexLayout { Direction: FlexDirection.Row, Wrap: FlexWrap.NoWrap } => [children.ToList()],
			_ => children.Select(c => new List<Element> { c }),
		};
		var lines = new List<string>();
		foreach (var parts in rows.Select(row => row.Select(Walk).ToList()))
		{
			if (parts.All(p => p.Count(l => l.Length > 0) <= 1))
				lines.Add(Join(parts.SelectMany(p => p)));
			else
				lines.AddRange(parts.SelectMany(p => p));
		}
		return lines.Where(l => l.Length > 0).ToList();
	}

	string Number(Element element) => Number(new Target(element));

	string Number(Target target)
	{
		targets.Add(target);
		return $"[{targets.Count}] ";
	}

	static bool IsSelected(Element owner, object item) =>
		Equals(owner.GetType().GetProperty("SelectedItem")?.GetValue(owner), item)
		|| owner.GetType().GetProperty("SelectedItems")?.GetValue(owner) is IList selected && selected.Contains(item);

	static string Header(object tab) => tab.GetType().GetProperty("HeaderText")?.GetValue(tab)?.ToString() ?? "?";

	static string Join(IEnumerable<string> lines) => string.Join(" | ", lines.Where(l => l.Length > 0));

	static string Disabled(VisualElement element) => element.IsEnabled ? "" : " [disabled]";

	static string InputText(string? text, string? placeholder, bool password) =>
		string.IsNullOrEmpty(text) ? $"({placeholder})" : password ? "\"***\"" : $"\"{text}\"";

	static string Clean(string? text) => text?.Replace("\r", "").Replace('\n', ' ').Trim() ?? "";

	static string ImageText(ImageSource? source) => source switch
	{
		FileImageSource file => file.File,
		UriImageSource uri => uri.Uri?.ToString() ?? "",
		StreamImageSource => "(picture)",
		_ => "",
	};
}
