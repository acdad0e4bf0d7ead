// Stand-in for DevExpress.Maui.Core (not served here): the look of a DXButton or ToolbarButton.
namespace DevExpress.Maui.Core;

public enum ButtonType
{
	Filled,
	Outline
}
