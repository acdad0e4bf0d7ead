namespace GarreRex.Controls;

public partial class LoadingView : ContentView
{
	/// <summary>
	/// Static list placeholder with no bindable state; its shapes are fixed in XAML.
	/// </summary>
	public LoadingView()
	{
		InitializeComponent();
	}
}
