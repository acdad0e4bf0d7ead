// Stand-in for DevExpress.Maui.Controls (not served here): ToolbarButton, a standard Button. Content
// becomes its Text (when ShowContent), Icon its ImageSource (when ShowIcon); Command is Button's own,
// so a tap runs it and CanExecute governs IsEnabled.
using DevExpress.Maui.Core;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

public class ToolbarButton : Button
{
	public static readonly BindableProperty ContentProperty =
		BindableProperty.Create(nameof(Content), typeof(object), typeof(ToolbarButton), null, propertyChanged: (b, _, _) => ((ToolbarButton)b).Show());

	public static readonly BindableProperty IconProperty =
		BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(ToolbarButton), null, propertyChanged: (b, _, _) => ((ToolbarButton)b).Show());

	bool _showIcon = true;
	bool _showContent = true;
	ToolbarItemPlacement _placement;

	public object? Content
	{
		get => GetValue(ContentProperty);
		set => SetValue(ContentProperty, value);
	}

	public ImageSource? Icon
	{
		get => (ImageSource?)GetValue(IconProperty);
		set => SetValue(IconProperty, value);
	}

	public bool ShowIcon
	{
		get => _showIcon;
		set { _showIcon = value; Show(); }
	}

	public bool ShowContent
	{
		get => _showContent;
		set { _showContent = value; Show(); }
	}

	public ButtonType ButtonType { get; set; }

	public ToolbarItemPlacement Placement
	{
		get => _placement;
		set { _placement = value; DXToolbar.Place(this, value); }
	}

	void Show()
	{
		Text = ShowContent ? Content?.ToString() : null;
		ImageSource = ShowIcon ? Icon : null;
	}
}
