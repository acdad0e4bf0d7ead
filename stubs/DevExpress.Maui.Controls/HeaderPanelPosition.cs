// Stand-in for DevExpress.Maui.Controls (not served here): where a TabView shows its header buttons.
namespace DevExpress.Maui.Controls;

public enum HeaderPanelPosition
{
	Top,
	Bottom
}
