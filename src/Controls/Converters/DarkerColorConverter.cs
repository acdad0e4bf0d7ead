/*
 * Returns the parameter color darkened by MakeDarker(0.6) when the bound boolean is true, or
 * unchanged when it is false.
 */
using System.Globalization;
using GarreRex.Extentions;

namespace GarreRex.Controls.Converters;

public class DarkerColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var color = (Color)parameter;
        // The bound value must be a boxed bool, or this cast throws.
        return (bool)value ? color.MakeDarker(0.6) : color;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
