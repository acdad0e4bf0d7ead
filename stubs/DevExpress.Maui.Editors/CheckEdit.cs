// Stand-in for DevExpress.Maui.Editors (not served here): CheckEdit, a standard CheckBox bound two-way
// to IsChecked, with a Label showing Label.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Editors;

public class CheckEdit : ContentView
{
	public static readonly BindableProperty IsCheckedProperty =
		BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckEdit), false, BindingMode.TwoWay);

	readonly Microsoft.Maui.Controls.Label _label = new();

	public CheckEdit()
	{
		var box = new CheckBox();
		box.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
		Content = new HorizontalStackLayout { Children = { box, _label } };
	}

	public bool IsChecked
	{
		get => (bool)GetValue(IsCheckedProperty);
		set => SetValue(IsCheckedProperty, value);
	}

	public string? Label
	{
		get => _label.Text;
		set => _label.Text = value;
	}
}
