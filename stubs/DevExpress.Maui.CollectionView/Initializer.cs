// Stand-in for DevExpress.Maui.CollectionView (not served here): MauiProgram calls Initializer.Init().
// The list is composed of standard MAUI elements, so there is nothing to prepare.
namespace DevExpress.Maui.CollectionView;

public static class Initializer
{
	public static void Init()
	{
	}
}
