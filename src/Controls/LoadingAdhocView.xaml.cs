/*
 * A content view whose layout and behaviour come entirely from its XAML markup.
 */
namespace GarreRex.Controls;

public partial class LoadingAdhocView : ContentView
{
	public LoadingAdhocView()
	{
		// Builds the controls declared in the XAML; the constructor does nothing else.
		InitializeComponent();
	}
}
