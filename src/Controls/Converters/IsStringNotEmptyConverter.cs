using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True for a non-empty string; null and non-string values give false.
/// </summary>
public class IsStringNotEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is string s && s.Length > 0;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
