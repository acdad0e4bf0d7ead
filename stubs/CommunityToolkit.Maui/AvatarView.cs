// Stand-in for CommunityToolkit.Maui (not served here): AvatarView, a round border that shows
// ImageSource when it is set, otherwise Text.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views;

public class AvatarView : Border
{
	/// <summary>
	/// Text starts as an empty string in this stub, so an avatar with no Text and no ImageSource
	/// shows nothing; the toolkit's AvatarView starts Text at "?".
	/// </summary>
	public static readonly BindableProperty TextProperty =
		BindableProperty.Create(nameof(Text), typeof(string), typeof(AvatarView), string.Empty, propertyChanged: (b, _, _) => ((AvatarView)b).Refresh());

	public static readonly BindableProperty ImageSourceProperty =
		BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(AvatarView), null, propertyChanged: (b, _, _) => ((AvatarView)b).Refresh());

	public static readonly BindableProperty TextColorProperty =
		BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AvatarView), null, propertyChanged: (b, _, n) => ((AvatarView)b)._label.TextColor = (Color)n);

	public static readonly BindableProperty BorderWidthProperty =
		BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(AvatarView), 1.0, propertyChanged: (b, _, n) => ((AvatarView)b).StrokeThickness = (double)n);

	readonly Label _label = new() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
	readonly Image _image = new() { Aspect = Aspect.AspectFill, IsVisible = false };

	public AvatarView()
	{
		StrokeShape = new Ellipse();
		StrokeThickness = BorderWidth;
		Content = new Grid { Children = { _image, _label } };
	}

	public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
	public ImageSource? ImageSource { get => (ImageSource?)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

	void Refresh()
	{
		_image.Source = ImageSource;
		_image.IsVisible = ImageSource is not null;
		_label.Text = Text;
		_label.IsVisible = ImageSource is null;
	}
}
