using Microsoft.Maui.Controls.Xaml;
namespace GarreRex.Utils;
[XamlCompilation(XamlCompilationOptions.Compile)]
public static class MOPIcons
{
    /// <summary>
    /// These glyphs only render with the app's icon font; they are fixed code points in the Private
    /// Use Area.
    /// </summary>
    public static char Beer
    {
        get
        {
            char unicode = '\uE901';
            return unicode;
        }
    }
    
    public static char Holidays
    {
        get
        {
            char unicode = '\uE900';
            return unicode;
        }
    }
    
    public static char Parking
    {
        get
        {
            char unicode = '\uE911';
            return unicode;
        }
    }

}
