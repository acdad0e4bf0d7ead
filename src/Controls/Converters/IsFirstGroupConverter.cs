/*
 * Returns true only when the bound value's text parses as a decimal equal to -1; text that does
 * not parse yields false.
 */
using System.Diagnostics.Contracts;
using System.Globalization;

namespace GarreRex.Controls.Converters;

public class IsFirstGroupConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value throws here, since ToString is called on it before parsing.
        if (decimal.TryParse(value.ToString(), out var parsedValue))
        {
            return parsedValue == -1;
        }
        
        return false;
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
