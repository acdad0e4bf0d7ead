// Stand-in for DevExpress.Maui.Core (not served here): DXButton. A text Content is shown as a standard
// Button; a View Content is shown as it is, and a TapGestureRecognizer on the DXButton takes the tap.
// Either way a tap runs Command (the Button and the recognizer both honour CanExecute).
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core;

public class DXButton : DXBorder
{
	public static readonly BindableProperty CommandProperty =
		BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DXButton));

	readonly Button _button = new();
	readonly TapGestureRecognizer _tap = new();

	public DXButton()
	{
		_button.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
		_tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
	}

	public ICommand? Command
	{
		get => (ICommand?)GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	public ButtonType ButtonType { get; set; }

	public double FontSize
	{
		get => _button.FontSize;
		set => _button.FontSize = value;
	}

	protected override View? Present(object? content)
	{
		GestureRecognizers.Remove(_tap);
		if (content is View view)
		{
			GestureRecognizers.Add(_tap);
			return view;
		}
		_button.Text = content?.ToString();
		return _button;
	}
}
