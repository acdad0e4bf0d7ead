/*
 * Inverse of IsFirstGroupConverter: returns true unless the value's text parses as a decimal equal
 * to -1, so unparsable text also gives true.
 */
using System.Diagnostics.Contracts;
using System.Globalization;

namespace GarreRex.Controls.Converters;

public class IsNotFirstGroupConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Parsing uses the thread's current culture, not the culture argument, and a null value
        // throws on ToString.
        if (decimal.TryParse(value.ToString(), out var parsedValue))
        {
            return parsedValue != -1;
        }
        
        return true;
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
