// Stand-in for DevExpress.Maui.Controls (not served here): how far a BottomSheet is open.
namespace DevExpress.Maui.Controls;

public enum BottomSheetState
{
	Hidden,
	HalfExpanded,
	FullExpanded
}
