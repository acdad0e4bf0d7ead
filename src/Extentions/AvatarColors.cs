using Microsoft.Maui.Graphics;

namespace GarreRex.Extentions
{
	public static class ColorExtensions
    {
        /// <summary>
        /// Change Shade of color
        /// </summary>
        public static Color Shade(this Color color, double factor)
        {
            // Each channel is scaled by factor. For example, factor 0.8 turns red 0.5 into 0.4.
            var Red = color.Red * factor;
            var Green = color.Green * factor;
            var Blue = color.Blue * factor;

            return Color.FromRgb(Red, Green, Blue);
        }
        /// <summary>
        /// Make color darker by <paramref name="factor"/>
        /// </summary>
        public static Color MakeDarker(this Color color, double factor) => color.Shade(1 - factor);
        /// <summary>
        /// Make color lighter by <paramref name="factor"/>
        /// </summary>
        public static Color MakeLighter(this Color color, double factor) => color.Shade(1 + factor);
        /// <summary>
        /// Check if color is dark
        /// </summary>
        public static bool IsDark(this Color color)
        {
            // Green is weighted most. White sums to 1.0 and is not dark; black sums to 0 and is
            // dark.
            return (color.Red * 0.2126) + (color.Green * 0.7152) + (color.Blue * 0.0722) < 0.5;
        }
    }
    public static class ColoringExtension
    {
        public static Color ToAvatarBgColor(this string name)
        {
            // A null or empty name gives gray.
            if (string.IsNullOrEmpty(name))
                return Colors.Gray;

            var hash = 0;

            // This is hash * 31 + char for each character, so the same name always gives the same
            // colour. The sum can wrap past int range without an error.
            foreach (var i in name)
                hash = (i + ((hash << 5) - hash));
            var tone = Math.Abs(hash % 360);

            // For example, name "A" gives hash 65, tone 65 and hue 65 / 360.
            return Color.FromHsla(tone / 360.0, 0.5, 0.6, 1);
        }
    }
}
