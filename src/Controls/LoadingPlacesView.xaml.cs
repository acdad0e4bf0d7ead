namespace GarreRex.Controls;

public partial class LoadingPlacesView : ContentView
{
	/// <summary>
	/// Static placeholder for a list of free places; its shapes are fixed in XAML.
	/// </summary>
	public LoadingPlacesView()
	{
		InitializeComponent();
	}
}
