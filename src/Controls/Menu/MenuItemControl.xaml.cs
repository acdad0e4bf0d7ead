/*
 * Exposes a command, label, image, background color and title font size as bindable properties so
 * a menu entry can be set from XAML or bindings, and runs the command on a tap. Each CLR property
 * reads and writes its BindableProperty store, and OnTaped has the signature of a tap gesture
 * handler.
 */
using CommunityToolkit.Mvvm.Input;
using GarreRex.Controls.Menu;

namespace GarreRex.Controls.Menu;

public partial class MenuItemControl
{
    /// <summary>
    /// Every property here defaults to null and binds one-way, so values flow only from the source
    /// into the control.
    /// </summary>
    public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
        typeof(IAsyncRelayCommand), typeof(IAsyncRelayCommand), null, BindingMode.OneWay);
    public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label",
        typeof(string), typeof(string), null, BindingMode.OneWay);
    public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource",
        typeof(ImageSource), typeof(ImageSource), null, BindingMode.OneWay);
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor",
         typeof(Color), typeof(Color), null, BindingMode.OneWay);
    public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create("TitleFontSize",
        typeof(double?), typeof(Double?), null, BindingMode.OneWay);

    public IAsyncRelayCommand Command 
    { 
        get => (IAsyncRelayCommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }
    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }
    public Color BackgroundColor
    {
        get => (Color)GetValue(BackgroundColorProperty);
        set => SetValue(BackgroundColorProperty, value);
    }
    public double? TitleFontSize
    {
        // The stored value is boxed, so == default tests for null: an unset or null size reads as
        // 12, while a set value such as 18 is returned unchanged.
        get => (GetValue(TitleFontSizeProperty) == default) ? 12 : (double?)GetValue(TitleFontSizeProperty);
        set => SetValue(TitleFontSizeProperty, value);
    }
    public MenuItemControl()
    {
        InitializeComponent();
    }

    public void OnTaped(object subject, TappedEventArgs args)
    {
        // With no command bound, a tap does nothing; when one is bound, it gets no parameter.
        Command?.Execute(parameter: null);
    }
}
