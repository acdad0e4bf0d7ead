using System.Globalization;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True when the group's day (an IGroupingDay) is a vacation day.
/// </summary>
public class IsDayTypeVacation : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is IGroupingDay day && day.DayType == RealDayType.Vacation;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
