// Stand-in for DevExpress.Maui.Controls (not served here): where a toolbar item sits in its DXToolbar.
namespace DevExpress.Maui.Controls;

public enum ToolbarItemPlacement
{
	Start,
	Center,
	End
}
