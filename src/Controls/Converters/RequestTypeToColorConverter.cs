/*
 * Picks a background color for a request type. It prefers a color from the application's resource
 * dictionary and falls back to a built-in hex color when the key is absent. Office, Remote and
 * Parking each have their own key and fallback; any other value, including null or a
 * non-RequestType, gives gray.
 */
using GarreRex.API.DataModels.Requests.Enums;
using System;
using System.Globalization;

namespace GarreRex.Controls.Converters
{
    public class RequestTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This check comes first so that a null or wrongly typed binding value never reaches
            // the cast below.
            if (!(value is RequestType))
            {
                return Colors.Gray;
            }

            var requestType = (RequestType)value;

            switch (requestType)
            {
                case RequestType.Office:
                    // If the key exists but holds something other than a Color, the as cast
                    // returns null instead of the hex fallback.
                    if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("OfficeBookingRequestBackground", out var officeResource))
                    {

                        return officeResource as Microsoft.Maui.Graphics.Color;
                    }
                    return Color.FromArgb("#bb5e20");
                case RequestType.Remote:
                    if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("HORequestBackground", out var remoteResource))
                    {

                        return remoteResource as Microsoft.Maui.Graphics.Color;
                    }
                    return Color.FromArgb("#75c756");
                case RequestType.Parking:
                    if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("ParkingRequestBackground", out var parkingResource))
                    {

                        return parkingResource as Microsoft.Maui.Graphics.Color;
                    }
                    return Color.FromArgb("#03a9f4");
                default:
                    return Colors.Gray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
