using Microsoft.Maui.Controls;
using GarreRex.Controls.Places;
using GarreRex.API.DataModels.Places.App.Interfaces;

namespace GarreRex.Controls.Places;

/// <summary>
/// Custom control that presents a parking space item
/// </summary>
public partial class ParkingItem : ContentView
{
    /// <summary>
    /// Both colours default to transparent, so no border shows until a host sets them.
    /// </summary>
    public static readonly BindableProperty BorderSelectedStrokeColorProperty = BindableProperty.Create(nameof(BorderSelectedStrokeColor), typeof(Color), typeof(Color), Colors.Transparent, BindingMode.TwoWay);
    public static readonly BindableProperty BorderBackgroundColorProperty = BindableProperty.Create(nameof(BorderBackgroundColor), typeof(Color), typeof(Color), Colors.Transparent, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((ParkingItem)b).OnPropertyChanged(nameof(BorderStrokeColor)));

    private bool _showAsSelected = false;

    /// <summary>
    /// The border stroke color for a selected item
    /// </summary>
    public Color BorderSelectedStrokeColor
    {
        get => (Color)GetValue(BorderSelectedStrokeColorProperty);
        set
        {
            SetValue(BorderSelectedStrokeColorProperty, value);
            // BorderStrokeColor is computed from this value, so bound views must be told it
            // changed too.
            OnPropertyChanged(nameof(this.BorderStrokeColor));
        }
    }

    /// <summary>
    /// The border background color for a non-selected item
    /// </summary>
    public Color BorderBackgroundColor
    {
        get => (Color)GetValue(BorderBackgroundColorProperty);
        set => SetValue(BorderBackgroundColorProperty, value);
    }

    /// <summary>
    /// When set to true shows the item as selected
    /// </summary>
    public bool ShowAsSelected
    {
        get => _showAsSelected;
        set
        {
            // Equal values return early, so no change events are raised when nothing changed.
            if (_showAsSelected != value)
            {
                _showAsSelected = value;
                OnPropertyChanged(nameof(this.ShowAsSelected));
                OnPropertyChanged(nameof(this.BorderStrokeThickness));
                // Unselected, the stroke takes the background colour so the border blends in;
                // selected, it takes BorderSelectedStrokeColor.
                OnPropertyChanged(nameof(this.BorderStrokeColor));
            }
        }
    }

    /// <summary>
    /// Thickness of the border stroke
    /// </summary>
    public int BorderStrokeThickness  =>  3;

    /// <summary>
    /// The color of the border stroke
    /// </summary>
    public Color BorderStrokeColor => 
        this.ShowAsSelected == false ? 
        this.BorderBackgroundColor : 
        this.BorderSelectedStrokeColor;
    
    /// <summary>
    /// The labels bind to the IPlace set as BindingContext.
    /// </summary>
    public ParkingItem()
	{
		InitializeComponent();
	}
}
