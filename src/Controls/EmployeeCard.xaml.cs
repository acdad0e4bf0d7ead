/*
 * A card view whose border color follows its selection state. Setting IsSelected raises change
 * notifications for both properties, so bindings on either one refresh.
 */
using DevExpress.Maui.Core;
using GarreRex.APP.DataModels.Users;

namespace GarreRex.Controls;

public partial class EmployeeCard : ContentView
{
    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
            // BorderColor is computed, so without this notification a bound border would keep its
            // old color.
            OnPropertyChanged(nameof(BorderColor));
        }
    }
    public Color BorderColor => IsSelected ? Color.FromArgb("#FFD700") : Color.FromArgb("#002d3c");

    public EmployeeCard()
	{
		InitializeComponent();
    }
}
