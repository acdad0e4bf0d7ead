// Stand-in for DevExpress.Maui.Controls (not served here): TabView. Every item stays in the tree (so
// its content keeps its binding context); only the selected one is visible. The header panel is a
// row of standard Buttons, one per item; tapping one sets SelectedItemIndex, whose change the
// BindableObject reports through PropertyChanged. Items may change at any time.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

[ContentProperty(nameof(Items))]
public class TabView : ContentView
{
	public static readonly BindableProperty SelectedItemIndexProperty =
		BindableProperty.Create(nameof(SelectedItemIndex), typeof(int), typeof(TabView), 0, propertyChanged: (b, _, _) => ((TabView)b).Show());

	readonly Grid _pages = new();
	readonly HorizontalStackLayout _headers = new();
	readonly VerticalStackLayout _panel = new();
	HeaderPanelPosition _headerPanelPosition = HeaderPanelPosition.Top;

	public TabView()
	{
		var items = new ObservableCollection<TabViewItem>();
		items.CollectionChanged += (_, _) => Build();
		Items = items;
		Content = _panel;
		Arrange();
	}

	public IList<TabViewItem> Items { get; }

	public int SelectedItemIndex
	{
		get => (int)GetValue(SelectedItemIndexProperty);
		set => SetValue(SelectedItemIndexProperty, value);
	}

	public HeaderPanelPosition HeaderPanelPosition
	{
		get => _headerPanelPosition;
		set { _headerPanelPosition = value; Arrange(); }
	}

	public double HeaderPanelHeight
	{
		get => _headers.HeightRequest;
		set => _headers.HeightRequest = value;
	}

	public Thickness HeaderPanelPadding
	{
		get => _headers.Padding;
		set => _headers.Padding = value;
	}

	public double ItemHeaderFontSize { get; set; } = 14;

	public Thickness ItemHeaderPadding { get; set; }

	void Arrange()
	{
		_panel.Children.Clear();
		_panel.Children.Add(HeaderPanelPosition == HeaderPanelPosition.Top ? _headers : _pages);
		_panel.Children.Add(HeaderPanelPosition == HeaderPanelPosition.Top ? _pages : _headers);
	}

	void Build()
	{
		_pages.Children.Clear();
		_headers.Children.Clear();
		foreach (var item in Items)
		{
			var header = new Button { Text = item.HeaderText, FontSize = ItemHeaderFontSize, Padding = ItemHeaderPadding };
			header.Clicked += (_, _) => SelectedItemIndex = Items.IndexOf(item);
			_headers.Children.Add(header);
			_pages.Children.Add(item);
		}
		if (SelectedItemIndex >= Items.Count && Items.Count > 0)
			SelectedItemIndex = Items.Count - 1;
		Show();
	}

	void Show()
	{
		for (var i = 0; i < Items.Count; i++)
		{
			Items[i].IsVisible = i == SelectedItemIndex;
			((Button)_headers.Children[i]).FontAttributes = i == SelectedItemIndex ? FontAttributes.Bold : FontAttributes.None;
		}
	}
}
