using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True when the value is not null.
/// </summary>
public class IsObjectNotNullConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value != null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
