/*
 * Turns a bound RequestType value into a bool for XAML; IsRequestTypeOffice and
 * IsRequestTypeRemote test the other types.
 */
using System.Globalization;
using GarreRex.API.DataModels.Requests.Enums;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True for a parking request.
/// </summary>
public class IsRequestTypeParking : IValueConverter
{
    /// <summary>
    /// Null, any other type or any other value gives false.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is RequestType.Parking;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
