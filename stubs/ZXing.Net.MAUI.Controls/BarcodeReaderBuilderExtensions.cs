// Stand-in for ZXing.Net.MAUI.Controls (not served here): the builder extension. The view is made of
// standard MAUI elements, so there is no handler to register.
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui.Controls;

public static class BarcodeReaderBuilderExtensions
{
	public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
