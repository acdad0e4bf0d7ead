// Stand-in for DevExpress.Maui.Controls (not served here): BottomSheet, a panel over the page that is
// hidden until State is HalfExpanded or FullExpanded; Close() hides it again.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

public class BottomSheet : ContentView
{
	BottomSheetState _state;

	public BottomSheet()
	{
		IsVisible = false;
	}

	public BottomSheetState State
	{
		get => _state;
		set
		{
			_state = value;
			IsVisible = value != BottomSheetState.Hidden;
		}
	}

	public double CornerRadius { get; set; }

	public double HalfExpandedRatio { get; set; }

	public bool AllowDismiss { get; set; }

	public bool ShowGrabber { get; set; }

	public bool IsModal { get; set; }

	public void ShowBottomSheet() => State = BottomSheetState.HalfExpanded;

	public void Close() => State = BottomSheetState.Hidden;
}
