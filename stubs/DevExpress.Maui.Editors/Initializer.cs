// Stand-in for DevExpress.Maui.Editors (not served here): MauiProgram calls Initializer.Init(). The
// editors are composed of standard MAUI elements, so there is nothing to prepare.
namespace DevExpress.Maui.Editors;

public static class Initializer
{
	public static void Init()
	{
	}
}
