using System.Globalization;
using ZXing.Net.Maui.Controls;

namespace GarreRex.Controls.Converters;

/// <summary>
/// Turns the camera's barcodes-detected event arguments into the text of the first code found
/// (null when there is none).
/// </summary>
public class QrDetectedEventConvertor : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        (value as BarcodeDetectionEventArgs)?.Results?.FirstOrDefault()?.Value;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
