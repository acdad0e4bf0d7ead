/*
 * Displays a page whose XAML bindings read from the injected repository.
 */
using GarreRex.API.Services;

namespace GarreRex.Pages;

public partial class LocalLoggingPage : ContentPage
{
	public LocalLoggingPage(AppDataRepository appDataRepo)
	{
		BindingContext = appDataRepo;
		InitializeComponent();
	}
}
