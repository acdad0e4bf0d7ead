using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

namespace GarreRex.Utils;


/// <summary>
/// Ikony DevExpress hláškovaný pod Unicode entitou
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public static class UTF8Icons {
    public static FontImageSource BackArrow
    {
        // A new FontImageSource is created on each read; the glyph only draws if the font alias
        // dxIconsMaterial is registered.
        get { return new FontImageSource() { Glyph=$"{DXIcons.LeftArrow}",FontFamily="dxIconsMaterial",Size=44 }; }
    }
}
