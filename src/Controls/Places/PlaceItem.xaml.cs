namespace GarreRex.Controls.Places;

/// <summary>
/// Custom control that presents a place item
/// </summary>
public partial class PlaceItem : ContentView
{
    /// <summary>
    /// Colours default to transparent; with both left unset, selection shows no visible border.
    /// </summary>
    public static readonly BindableProperty BorderSelectedStrokeColorProperty = BindableProperty.Create(nameof(BorderSelectedStrokeColor), typeof(Color), typeof(Color), Colors.Transparent, BindingMode.TwoWay);
    public static readonly BindableProperty BorderBackgroundColorProperty = BindableProperty.Create(nameof(BorderBackgroundColor), typeof(Color), typeof(Color), Colors.Transparent, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((PlaceItem)b).OnPropertyChanged(nameof(BorderStrokeColor)));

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
            // Notify the computed BorderStrokeColor as well, otherwise a bound border keeps the
            // old colour.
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
            // Equal values return early so no change events are raised.
            if (_showAsSelected != value)
            {
                _showAsSelected = value;
                OnPropertyChanged(nameof(this.ShowAsSelected));
                OnPropertyChanged(nameof(this.BorderStrokeThickness));
                // Stroke colour depends on selection: unselected uses the background colour so the
                // border blends in, selected uses BorderSelectedStrokeColor.
                OnPropertyChanged(nameof(this.BorderStrokeColor));
            }
        }
    }

    /// <summary>
    /// Thickness of the border stroke
    /// </summary>
    public int BorderStrokeThickness => 3;

    /// <summary>
    /// The color of the border stroke
    /// </summary>
    public Color BorderStrokeColor => 
        this.ShowAsSelected == true ? 
        this.BorderSelectedStrokeColor : 
        this.BorderBackgroundColor;

    /// <summary>
    /// The labels bind to the IPlace set as BindingContext.
    /// </summary>
    public PlaceItem()
	{
		InitializeComponent();
	}
}
