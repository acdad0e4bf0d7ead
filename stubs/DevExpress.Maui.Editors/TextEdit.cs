// Stand-in for DevExpress.Maui.Editors (not served here): TextEdit, a caption Label over a standard
// Entry whose Text is bound two-way to TextEdit.Text, so typing reaches the app's binding.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Editors;

public class TextEdit : ContentView
{
	public static readonly BindableProperty TextProperty =
		BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEdit), null, BindingMode.TwoWay);

	readonly Label _label = new();
	readonly Entry _entry = new();

	public TextEdit()
	{
		_entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
		Content = new VerticalStackLayout { Children = { _label, _entry } };
	}

	public string? Text
	{
		get => (string?)GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	public string? LabelText
	{
		get => _label.Text;
		set { _label.Text = value; _entry.Placeholder = value; }
	}

	public bool IsLabelFloating { get; set; }

	public Color? LabelColor
	{
		get => _label.TextColor;
		set => _label.TextColor = value;
	}

	public Color? BorderColor { get; set; }

	public Color? FocusedLabelColor { get; set; }

	public Color? FocusedBorderColor { get; set; }
}
