/*
 * Flips a bound flag for XAML, so one source bool can drive opposite states.
 */
using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// Negates a bool both ways.
/// </summary>
public class NegationConvertor : IValueConverter
{
    /// <summary>
    /// Null or any non-bool value gives true.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !(value is true);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        !(value is true);
}
