// Stand-in for ZXing.Net.MAUI.Controls (not served here): which camera the reader uses.
namespace ZXing.Net.Maui.Controls;

public enum CameraLocation
{
	Rear,
	Front
}
