// Stand-in for DevExpress.Maui.Controls (not served here): ToolbarCustomItem, a toolbar item hosting any
// View as its Content (ContentView's own Content). Icon and IconHeight are kept, not drawn.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

public class ToolbarCustomItem : ContentView
{
	ToolbarItemPlacement _placement;

	public ImageSource? Icon { get; set; }

	public double IconHeight { get; set; }

	public ToolbarItemPlacement Placement
	{
		get => _placement;
		set { _placement = value; DXToolbar.Place(this, value); }
	}
}
