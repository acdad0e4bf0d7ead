/*
 * Settings page whose XAML bindings resolve against the repository passed to its constructor.
 */
namespace GarreRex.Pages;

using API.Services;

public partial class SettingPage : ContentPage
{
	public SettingPage(AppDataRepository appDataRepo)
	{
        BindingContext = appDataRepo;
		InitializeComponent();
	}
}
