/*
 * Turns a boolean binding into an opacity value for XAML, so controls fade when the flag is off.
 */
using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// Full opacity when enabled, half when disabled.
/// </summary>
public class IsEnabledToOpacityConverter : IValueConverter
{
    /// <summary>
    /// Only a boxed true gives 1.0; false, null or any non-bool value gives 0.5.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is true ? 1.0 : 0.5;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
