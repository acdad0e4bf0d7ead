// Stand-in for ZXing.Net.MAUI.Controls (not served here): the detected codes of one BarcodesDetected event.
namespace ZXing.Net.Maui.Controls;

public class BarcodeDetectionEventArgs(BarcodeResult[] results) : EventArgs
{
	public BarcodeResult[] Results { get; } = results;
}
