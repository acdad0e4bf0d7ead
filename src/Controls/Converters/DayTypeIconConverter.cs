/*
 * Maps a DayType to the icon text shown for it. OP, RW and HOL get DXIcons glyphs, VA shows a
 * plain question mark, and any other value yields an empty string.
 */
using System.Globalization;
using GarreRex.API.DataModels.Requests;
using GarreRex.Utils;

namespace GarreRex.Controls.Converters;

internal class DayTypeIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        (DayType)value switch
        {
            DayType.OP => DXIcons.Box,
            DayType.RW => DXIcons.Home,
            DayType.HOL => DXIcons.Heart,
            DayType.VA => "?",
            _ => "",
        };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
