using System.Globalization;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;

namespace GarreRex.Controls.Converters;

/// <summary>
/// True when the group's day (an IGroupingDay) is a state holiday.
/// </summary>
public class IsDayTypeStateHolidays : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is IGroupingDay day && day.DayType == RealDayType.StateHolidays;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
