/*
 * Menu view code-behind: loads its XAML layout and exposes a constant tile size.
 */
using GarreRex.API.Services;
using GarreRex.Controls.Menu;
namespace GarreRex.Pages.MainPage;

public partial class MainPageMenuView
{
    /// <summary>
    /// Each read returns 115, and with no setter the value cannot change.
    /// </summary>
    public float TileSize { get => 115.0f; }
    public MainPageMenuView()
    {
        InitializeComponent();
    }
}
