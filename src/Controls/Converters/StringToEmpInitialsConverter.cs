using System.Globalization;
using GarreRex.Extentions;

namespace GarreRex.Controls.Converters;

/// <summary>
/// An employee's name to its initials, e.g. "Petr Dvořák" gives "PD".
/// </summary>
public class StringToEmpInitialsConverter : IValueConverter
{
    public static StringToEmpInitialsConverter Instance { get; } = new();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        (value as string).GetInitials();

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
