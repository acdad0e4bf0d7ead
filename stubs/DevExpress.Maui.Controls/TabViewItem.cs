// Stand-in for DevExpress.Maui.Controls (not served here): TabViewItem, one page of a TabView; its
// Content is ContentView's own, HeaderText labels its header button.
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Controls;

public class TabViewItem : ContentView
{
	public string? HeaderText { get; set; }
}
