namespace GarreRex.Pages.Basic;

/// <summary>
/// Base page that tells its XAML whether it is laid out in portrait or landscape. It starts in
/// portrait; after InitDisplayManagement every size change compares width and height.
/// </summary>
public class OrientedContentPage : ContentPage
{
    private bool _isPortrait = true;

    public bool IsPortrait
    {
        get => _isPortrait;
        private set
        {
            if (_isPortrait == value)
                return;
            _isPortrait = value;
            OnPropertyChanged(nameof(IsPortrait));
            OnPropertyChanged(nameof(IsLandscape));
        }
    }

    public bool IsLandscape => !IsPortrait;

    protected void InitDisplayManagement()
    {
        SizeChanged += (_, _) =>
        {
            if (Width > 0 && Height > 0)
                IsPortrait = Height >= Width;
        };
    }
}
