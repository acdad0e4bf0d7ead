// Stand-in for CommunityToolkit.Maui (not served here): InvertedBoolConverter, true for false and
// false for anything else.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters;

public class InvertedBoolConverter : IValueConverter
{
	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is false;

	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is false;
}
