/*
 * A page whose XAML bindings read their values from the injected repository.
 */
using GarreRex.API.Services;

namespace GarreRex.Pages;

public partial class UserInfoPage : ContentPage
{
    public UserInfoPage(AppDataRepository appDataRepo)
	{
        // Set before the XAML loads, so its bindings resolve against the repository.
        BindingContext = appDataRepo;
        InitializeComponent();
	}
}
