/*
 * Code-behind for a XAML page; its constructor only builds the markup-defined components.
 */
namespace GarreRex.Pages.InstantParking;

public partial class InstantParkingPage
{
    public InstantParkingPage()
    {
        InitializeComponent();
    }
}
