// Stand-in for DevExpress.Maui.CollectionView (not served here): SwipeContainer shows ItemView with its
// start and end SwipeItems (standard Buttons) in a row below it, in the tree so they share the item's
// binding context.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.CollectionView.Swipe;

public class SwipeContainer : ContentView
{
	readonly ContentView _item = new();
	readonly HorizontalStackLayout _actions = new() { Spacing = 10 };

	public SwipeContainer()
	{
		var start = new ObservableCollection<SwipeItem>();
		var end = new ObservableCollection<SwipeItem>();
		start.CollectionChanged += (_, _) => Build();
		end.CollectionChanged += (_, _) => Build();
		StartSwipeItems = start;
		EndSwipeItems = end;
		Content = new VerticalStackLayout { Children = { _item, _actions } };
	}

	public View? ItemView
	{
		get => _item.Content;
		set => _item.Content = value;
	}

	public IList<SwipeItem> StartSwipeItems { get; }

	public IList<SwipeItem> EndSwipeItems { get; }

	void Build()
	{
		_actions.Children.Clear();
		foreach (var action in StartSwipeItems.Concat(EndSwipeItems))
			_actions.Children.Add(action);
	}
}
