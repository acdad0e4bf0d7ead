// Stand-in for DevExpress.Maui.Controls (not served here): DXToolbar, a row of ToolbarButton and
// ToolbarCustomItem children built on FlexLayout; an item's Placement orders it (Start, Center, End).
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace DevExpress.Maui.Controls;

public class DXToolbar : FlexLayout
{
	public DXToolbar()
	{
		Direction = FlexDirection.Row;
		AlignItems = FlexAlignItems.Center;
	}

	public FlexJustify ItemAlignment
	{
		get => JustifyContent;
		set => JustifyContent = value;
	}

	internal static void Place(BindableObject item, ToolbarItemPlacement placement) => SetOrder(item, (int)placement);
}
