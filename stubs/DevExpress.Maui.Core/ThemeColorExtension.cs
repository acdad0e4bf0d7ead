// Stand-in for DevExpress.Maui.Core (not served here): {dx:ThemeColor Key}. The colour comes from the
// application's resource of the same key when there is one, otherwise from this stand-in's palette.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core;

[ContentProperty(nameof(Key))]
[AcceptEmptyServiceProvider]
public class ThemeColorExtension : IMarkupExtension<Color>
{
	static readonly Dictionary<string, Color> Palette = new()
	{
		["Primary"] = Color.FromArgb("#FF6D43"),
		["BackgroundColor"] = Colors.White,
	};

	public string Key { get; set; } = "Primary";

	public Color ProvideValue(IServiceProvider serviceProvider)
	{
		if (Application.Current?.Resources.TryGetValue(Key, out var value) == true && value is Color color)
			return color;
		return Palette.TryGetValue(Key, out var known) ? known : Colors.Transparent;
	}

	object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
