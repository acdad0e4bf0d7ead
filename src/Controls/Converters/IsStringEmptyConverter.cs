using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True for null or an empty string; inverse of IsStringNotEmptyConverter.
/// </summary>
public class IsStringEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !(value is string s && s.Length > 0);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
