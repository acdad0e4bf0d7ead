/*
 * Content view whose light-foreground flag picks black or white text and plain or white icon
 * files, raising change notifications so bindings refresh.
 */
using Microsoft.Maui.Controls.Shapes;
using GarreRex.Controls.Converters;

namespace GarreRex.Controls.Calendar.MultiRecord;

public partial class BookingGroup : ContentView
{
    private bool _isLightForeColor;

    public bool IsLightForeColor
    {
        get => _isLightForeColor;
        // Any new derived property needs its own notification here, or bound views keep its old
        // value.
        set
        {
            _isLightForeColor = value;

            OnPropertyChanged(nameof(TextColor));
            OnPropertyChanged(nameof(LikeImage));
            OnPropertyChanged(nameof(HolidaysImage));
            OnPropertyChanged(nameof(MugImage));
        }

    }
    /// <summary>
    /// False gives black text and the plain images; true gives white and the "_white" files.
    /// </summary>
    public Color TextColor => !IsLightForeColor ? Colors.Black : Colors.White;
    public string LikeImage => !IsLightForeColor ? "like.png" : "like_white.png";
    public string HolidaysImage => !IsLightForeColor ? "holidays.png" : "holidays_white.png";
    public string MugImage => !IsLightForeColor ? "mug.png" : "mug_white.png";
    public BookingGroup()
	{
		InitializeComponent();
	}
}
