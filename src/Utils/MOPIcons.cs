/*
 * Exposes three icon glyphs as fixed Private Use Area characters from a separate icon font, read
 * through static getters.
 */
using Microsoft.Maui.Controls.Xaml;
namespace GarreRex.Utils;
[XamlCompilation(XamlCompilationOptions.Compile)]
public static class MOPIcons
{
    public static char Beer
    {
        get
        {
            return '\uE901';
        }
    }
    
    public static char Holidays
    {
        get
        {
            return '\uE900';
        }
    }
    
    public static char Parking
    {
        get
        {
            return '\uE911';
        }
    }

}
