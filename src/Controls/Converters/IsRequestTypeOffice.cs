/*
 * Turns a bound RequestType value into a bool for XAML; IsRequestTypeParking and
 * IsRequestTypeRemote test the other types.
 */
using System.Globalization;
using GarreRex.API.DataModels.Requests.Enums;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True for an office request.
/// </summary>
public class IsRequestTypeOffice : IValueConverter
{
    /// <summary>
    /// Null, any other type or any other value gives false.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is RequestType.Office;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
