// Stand-in for DevExpress.Maui.Controls (not served here): MauiProgram calls Initializer.Init(). The
// controls are composed of standard MAUI elements, so there is nothing to prepare.
namespace DevExpress.Maui.Controls;

public static class Initializer
{
	public static void Init()
	{
	}
}
