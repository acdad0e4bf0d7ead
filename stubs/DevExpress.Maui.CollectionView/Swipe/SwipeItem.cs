// Stand-in for DevExpress.Maui.CollectionView (not served here): SwipeItem, an action revealed by a
// swipe. Here it is a standard Button always shown beside the item: Caption is its Text, FontColor
// its TextColor, and a tap runs its Command.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.CollectionView.Swipe;

public class SwipeItem : Button
{
	public static readonly BindableProperty FontColorProperty =
		BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SwipeItem), null, propertyChanged: (b, _, n) => ((SwipeItem)b).TextColor = (Color)n);

	public string? Caption
	{
		get => Text;
		set => Text = value;
	}

	public Color? FontColor
	{
		get => (Color?)GetValue(FontColorProperty);
		set => SetValue(FontColorProperty, value);
	}
}
