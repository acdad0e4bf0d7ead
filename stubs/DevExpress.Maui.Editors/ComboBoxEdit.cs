// Stand-in for DevExpress.Maui.Editors (not served here): ComboBoxEdit, a standard Picker (Title =
// LabelText) listing each item's DisplayMember text. SelectedItem and SelectedValue (the item's
// ValueMember value) follow each other both ways; a pick on the Picker, or Pick(text), selects.
using System.Collections;
using System.Collections.Specialized;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Editors;

public class ComboBoxEdit : ContentView
{
	public static readonly BindableProperty ItemsSourceProperty =
		BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ComboBoxEdit), null, propertyChanged: (b, o, n) => ((ComboBoxEdit)b).OnItemsSource(o, n));

	public static readonly BindableProperty SelectedItemProperty =
		BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ComboBoxEdit), null, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((ComboBoxEdit)b).OnSelectedItem(n));

	public static readonly BindableProperty SelectedValueProperty =
		BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(ComboBoxEdit), null, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((ComboBoxEdit)b).OnSelectedValue(n));

	readonly Picker _picker = new();
	List<object?> _items = new();
	string? _displayMember;
	string? _valueMember;
	bool _syncing;

	public ComboBoxEdit()
	{
		_picker.SelectedIndexChanged += (_, _) =>
		{
			if (!_syncing)
				SelectedItem = _picker.SelectedIndex >= 0 ? _items[_picker.SelectedIndex] : null;
		};
		Content = _picker;
	}

	public IEnumerable? ItemsSource
	{
		get => (IEnumerable?)GetValue(ItemsSourceProperty);
		set => SetValue(ItemsSourceProperty, value);
	}

	public object? SelectedItem
	{
		get => GetValue(SelectedItemProperty);
		set => SetValue(SelectedItemProperty, value);
	}

	public object? SelectedValue
	{
		get => GetValue(SelectedValueProperty);
		set => SetValue(SelectedValueProperty, value);
	}

	public string? DisplayMember
	{
		get => _displayMember;
		set { _displayMember = value; Refill(); }
	}

	public string? ValueMember
	{
		get => _valueMember;
		set { _valueMember = value; Refill(); }
	}

	/// <summary>
	/// The label becomes the Picker's Title here, unlike DevExpress, which draws LabelText as a
	/// caption inside the editor's box.
	/// </summary>
	public string? LabelText
	{
		get => _picker.Title;
		set => _picker.Title = value;
	}

	public double TextFontSize
	{
		get => _picker.FontSize;
		set => _picker.FontSize = value;
	}

	/// <summary>
	/// IsLabelFloating, LabelFontSize, DropDownIcon and DropDownItemPadding are only stored in this
	/// stub and change nothing on screen, unlike DevExpress, where they govern the label's floating
	/// and size, the drop-down button's icon and the padding of drop-down items.
	/// </summary>
	public bool IsLabelFloating { get; set; }

	public double LabelFontSize { get; set; }

	public ImageSource? DropDownIcon { get; set; }

	public Thickness DropDownItemPadding { get; set; }

	/// <summary>The text shown for each item, in ItemsSource order.</summary>
	public IReadOnlyList<string> DisplayTexts => _picker.Items.ToArray();

	/// <summary>Selects the item whose shown text is <paramref name="text"/>; false when none is, or the editor is disabled.</summary>
	public bool Pick(string text)
	{
		var texts = DisplayTexts;
		var index = texts.ToList().IndexOf(text);
		if (index < 0)
			index = texts.ToList().FindIndex(t => string.Equals(t, text, StringComparison.CurrentCultureIgnoreCase));
		if (index < 0 || !IsEnabled)
			return false;
		SelectedItem = _items[index];
		return true;
	}

	void OnItemsSource(object? oldSource, object? newSource)
	{
		if (oldSource is INotifyCollectionChanged oldObservable)
			oldObservable.CollectionChanged -= OnCollectionChanged;
		if (newSource is INotifyCollectionChanged newObservable)
			newObservable.CollectionChanged += OnCollectionChanged;
		Refill();
	}

	void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Refill();

	void Refill()
	{
		_items = ItemsSource?.Cast<object?>().ToList() ?? new();
		_syncing = true;
		_picker.Items.Clear();
		foreach (var item in _items)
			_picker.Items.Add(DataMember.Value(item, DisplayMember)?.ToString() ?? string.Empty);
		_syncing = false;
		if (ValueMember != null && SelectedValue != null)
			OnSelectedValue(SelectedValue);
		else
			ShowSelection();
	}

	void OnSelectedItem(object? item)
	{
		if (item != null && ValueMember != null)
			SelectedValue = DataMember.Value(item, ValueMember);
		ShowSelection();
	}

	void OnSelectedValue(object? value)
	{
		if (ValueMember == null)
			return;
		SelectedItem = _items.FirstOrDefault(i => Equals(DataMember.Value(i, ValueMember), value));
		ShowSelection();
	}

	void ShowSelection()
	{
		_syncing = true;
		_picker.SelectedIndex = _items.FindIndex(i => Equals(i, SelectedItem));
		_syncing = false;
	}
}
