// Stand-in for ZXing.Net.MAUI.Controls (not served here): one detected code, its text and format.
namespace ZXing.Net.Maui.Controls;

public class BarcodeResult(string value, BarcodeFormat format)
{
	public string Value { get; } = value;
	public BarcodeFormat Format { get; } = format;
}
