// Stand-in for DevExpress.Maui.CollectionView (not served here): DXCollectionView. Every item is
// realized (no viewport here): a VerticalStackLayout holds the group headers (GroupHeaderTemplate with a
// GroupInfo as binding context) and the item views (ItemTemplate, or SelectedItemTemplate for a
// selected item, with the item as binding context), in SortDescriptions order within groups ordered
// by GroupDescription. The rows are built again when the source, its contents, grouping, sorting,
// templates or the selection change. TapItem, LongPressItem and Refresh are the finger's gestures.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.CollectionView;

public class DXCollectionView : ContentView
{
	public static readonly BindableProperty ItemsSourceProperty =
		BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DXCollectionView), null, propertyChanged: (b, o, n) => ((DXCollectionView)b).OnItemsSource(o, n));

	public static readonly BindableProperty SelectionModeProperty =
		BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(DXCollectionView), SelectionMode.None);

	public static readonly BindableProperty SelectedItemProperty =
		BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DXCollectionView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DXCollectionView)b).OnSelection(Listed(o), Listed(n)));

	public static readonly BindableProperty SelectedItemsProperty =
		BindableProperty.Create(nameof(SelectedItems), typeof(IList), typeof(DXCollectionView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DXCollectionView)b).OnSelection(Listed(o), Listed(n)));

	public static readonly BindableProperty IsPullToRefreshEnabledProperty =
		BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(DXCollectionView), false);

	public static readonly BindableProperty PullToRefreshCommandProperty =
		BindableProperty.Create(nameof(PullToRefreshCommand), typeof(ICommand), typeof(DXCollectionView));

	public static readonly BindableProperty IsRefreshingProperty =
		BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DXCollectionView), false, BindingMode.TwoWay);

	readonly object _gate = new();
	List<object> _source = new();
	DataTemplate? _itemTemplate;
	DataTemplate? _selectedItemTemplate;
	DataTemplate? _groupHeaderTemplate;
	GroupDescription? _groupDescription;
	double _itemSpacing;

	public DXCollectionView()
	{
		var sorts = new ObservableCollection<SortDescription>();
		sorts.CollectionChanged += (_, _) => Realize();
		SortDescriptions = sorts;
		Realize();
	}

	public event EventHandler<CollectionViewSelectionChangedEventArgs>? SelectionChanged;

	public event EventHandler<CollectionViewGestureEventArgs>? Tap;

	public event EventHandler<CollectionViewGestureEventArgs>? LongPress;

	public IEnumerable? ItemsSource
	{
		get => (IEnumerable?)GetValue(ItemsSourceProperty);
		set => SetValue(ItemsSourceProperty, value);
	}

	public SelectionMode SelectionMode
	{
		get => (SelectionMode)GetValue(SelectionModeProperty);
		set => SetValue(SelectionModeProperty, value);
	}

	public object? SelectedItem
	{
		get => GetValue(SelectedItemProperty);
		set => SetValue(SelectedItemProperty, value);
	}

	/// <summary>The selection in Multiple mode; null means none.</summary>
	public IList? SelectedItems
	{
		get => (IList?)GetValue(SelectedItemsProperty);
		set => SetValue(SelectedItemsProperty, value);
	}

	public bool IsPullToRefreshEnabled
	{
		get => (bool)GetValue(IsPullToRefreshEnabledProperty);
		set => SetValue(IsPullToRefreshEnabledProperty, value);
	}

	public ICommand? PullToRefreshCommand
	{
		get => (ICommand?)GetValue(PullToRefreshCommandProperty);
		set => SetValue(PullToRefreshCommandProperty, value);
	}

	public bool IsRefreshing
	{
		get => (bool)GetValue(IsRefreshingProperty);
		set => SetValue(IsRefreshingProperty, value);
	}

	/// <summary>
	/// ItemTemplate, SelectedItemTemplate, GroupHeaderTemplate and GroupDescription are plain
	/// properties in this stub, so a XAML binding cannot target them; DevExpress's view exposes
	/// them as bindable properties.
	/// </summary>
	public DataTemplate? ItemTemplate
	{
		get => _itemTemplate;
		set { _itemTemplate = value; Realize(); }
	}

	public DataTemplate? SelectedItemTemplate
	{
		get => _selectedItemTemplate;
		set { _selectedItemTemplate = value; Realize(); }
	}

	public DataTemplate? GroupHeaderTemplate
	{
		get => _groupHeaderTemplate;
		set { _groupHeaderTemplate = value; Realize(); }
	}

	public GroupDescription? GroupDescription
	{
		get => _groupDescription;
		set { _groupDescription = value; Realize(); }
	}

	public IList<SortDescription> SortDescriptions { get; }

	public double ItemSpacing
	{
		get => _itemSpacing;
		set { _itemSpacing = value; ((VerticalStackLayout)Content).Spacing = value; }
	}

	/// <summary>
	/// AllowCascadeUpdate and IsScrollBarVisible are stored but never read here, so they change
	/// nothing on screen; DevExpress's view uses them for its item-appearance animation and its
	/// scroll bar.
	/// </summary>
	public bool AllowCascadeUpdate { get; set; }

	public bool IsScrollBarVisible { get; set; }

	/// <summary>Each shown item with the view realized for it, in display order; a view's index here is its item handle.</summary>
	public IReadOnlyList<(object Item, View View)> RealizedItems { get; private set; } = Array.Empty<(object, View)>();

	/// <summary>The handle of the row showing the source's item at <paramref name="sourceIndex"/>; int.MinValue when there is none.</summary>
	public int GetItemHandle(int sourceIndex)
	{
		var realized = RealizedItems;
		var source = _source;
		if (sourceIndex < 0 || sourceIndex >= source.Count)
			return int.MinValue;
		for (var i = 0; i < realized.Count; i++)
		{
			if (ReferenceEquals(realized[i].Item, source[sourceIndex]))
				return i;
		}
		return int.MinValue;
	}

	/// <summary>Every row is realized and the screen shows them all, so there is nothing to move.</summary>
	public void ScrollTo(int itemHandle)
	{
	}

	/// <summary>A tap on an item: raises Tap, then selects it (Single) or toggles it (Multiple).</summary>
	public void TapItem(object item)
	{
		if (!IsEnabled)
			return;
		Tap?.Invoke(this, new CollectionViewGestureEventArgs(item));
		if (SelectionMode == SelectionMode.Single)
		{
			SelectedItem = item;
		}
		else if (SelectionMode == SelectionMode.Multiple)
		{
			var selected = SelectedItems ?? new ObservableCollection<object>();
			var removed = selected.Contains(item);
			if (removed)
				selected.Remove(item);
			else
				selected.Add(item);
			if (SelectedItems == null)
			{
				SelectedItems = selected;
				return;
			}
			Realize();
			SelectionChanged?.Invoke(this, new CollectionViewSelectionChangedEventArgs(removed ? Array.Empty<object>() : new[] { item }, removed ? new[] { item } : Array.Empty<object>()));
		}
	}

	/// <summary>A long press on an item: raises LongPress.</summary>
	public void LongPressItem(object item)
	{
		if (IsEnabled)
			LongPress?.Invoke(this, new CollectionViewGestureEventArgs(item));
	}

	/// <summary>Pull to refresh: sets IsRefreshing and runs PullToRefreshCommand; false when refreshing is off or refused.</summary>
	public bool Refresh()
	{
		var command = PullToRefreshCommand;
		if (!IsEnabled || !IsPullToRefreshEnabled || command?.CanExecute(null) == false)
			return false;
		IsRefreshing = true;
		command?.Execute(null);
		return true;
	}

	static IReadOnlyList<object> Listed(object? selection) => selection switch
	{
		null => Array.Empty<object>(),
		IList list => list.Cast<object>().ToList(),
		_ => new[] { selection },
	};

	void OnSelection(IReadOnlyList<object> before, IReadOnlyList<object> after)
	{
		Realize();
		var added = after.Except(before).ToList();
		var removed = before.Except(after).ToList();
		if (added.Count > 0 || removed.Count > 0)
			SelectionChanged?.Invoke(this, new CollectionViewSelectionChangedEventArgs(added, removed));
	}

	void OnItemsSource(object? oldSource, object? newSource)
	{
		if (oldSource is INotifyCollectionChanged oldObservable)
			oldObservable.CollectionChanged -= OnCollectionChanged;
		if (newSource is INotifyCollectionChanged newObservable)
			newObservable.CollectionChanged += OnCollectionChanged;
		Realize();
	}

	void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Realize();

	bool IsSelected(object item) => Equals(SelectedItem, item) || SelectedItems?.Contains(item) == true;

	void Realize()
	{
		lock (_gate)
		{
			var source = ItemsSource?.Cast<object>().ToList() ?? new();
			IEnumerable<object> ordered = source;
			IOrderedEnumerable<object>? sorted = null;
			foreach (var sort in SortDescriptions)
			{
				Func<object, object?> key = item => DataMember.Value(item, sort.FieldName);
				var descending = sort.SortOrder == DataSortOrder.Descending;
				sorted = sorted == null
					? descending ? source.OrderByDescending(key, ValueComparer.Instance) : source.OrderBy(key, ValueComparer.Instance)
					: descending ? sorted.ThenByDescending(key, ValueComparer.Instance) : sorted.ThenBy(key, ValueComparer.Instance);
				ordered = sorted;
			}

			var rows = new VerticalStackLayout { Spacing = ItemSpacing };
			var realized = new List<(object, View)>();
			if (GroupDescription is { } grouping)
			{
				var groups = ordered.GroupBy(item => GroupKey(item, grouping));
				groups = grouping.SortOrder == DataSortOrder.Descending
					? groups.OrderByDescending(g => g.Key, ValueComparer.Instance)
					: groups.OrderBy(g => g.Key, ValueComparer.Instance);
				var handle = -1;
				foreach (var group in groups)
				{
					var info = new GroupInfo(group.Key, handle--);
					rows.Children.Add(Create(GroupHeaderTemplate, info) ?? new Label { Text = info.GroupValueText });
					AddItems(group, rows, realized);
				}
			}
			else
			{
				AddItems(ordered, rows, realized);
			}

			_source = source;
			RealizedItems = realized;
			Content = rows;
		}
	}

	void AddItems(IEnumerable<object> items, VerticalStackLayout rows, List<(object, View)> realized)
	{
		foreach (var item in items)
		{
			var template = IsSelected(item) && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
			var view = Create(template, item) ?? new Label { Text = item.ToString() };
			rows.Children.Add(view);
			realized.Add((item, view));
		}
	}

	View? Create(DataTemplate? template, object context)
	{
		if (template is DataTemplateSelector selector)
			template = selector.SelectTemplate(context, this);
		if (template?.CreateContent() is not View view)
			return null;
		view.BindingContext = context;
		return view;
	}

	static object? GroupKey(object item, GroupDescription grouping)
	{
		var value = DataMember.Value(item, grouping.FieldName);
		return grouping.GroupInterval == GroupInterval.Day && value is DateTime date ? date.Date : value;
	}

	/// <summary>Orders values of one kind by their own comparison (null first), anything else by text.</summary>
	sealed class ValueComparer : IComparer<object?>
	{
		public static readonly ValueComparer Instance = new();

		public int Compare(object? x, object? y)
		{
			if (x == null || y == null)
				return x == null ? (y == null ? 0 : -1) : 1;
			if (x is IComparable comparable && x.GetType() == y.GetType())
				return comparable.CompareTo(y);
			return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
		}
	}
}
