/*
 * Page bound to an injected view model; it calls ReinitUI on that view model each time the page
 * appears.
 */
namespace GarreRex.Pages;

using ViewModels.Pages;

public partial class RejectPage : ContentPage
{
    private RejectViewModel _rejectViewModel;

    public RejectPage(RejectViewModel viewModel)
    {
        _rejectViewModel = viewModel;
        // Set before InitializeComponent, so XAML bindings have this context when the markup
        // loads.
        BindingContext = viewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Runs on every appearance, including returns to the page, not only the first time.
        _rejectViewModel.ReinitUI();
    }
}
