/*
 * Acts as the app's navigation shell. It binds to the shared shell view model, registers a route
 * for each detail page, forces the light theme, and keeps a PageTitle that raises change
 * notifications in step with navigation. Navigating clears the title and Navigated sets it from
 * the new current page, both on the main thread. The user tap handler opens the user info page.
 */
using GarreRex.Pages;
using GarreRex.Pages.AdHoc;
using GarreRex.Pages.ColleaguesLocation;
using GarreRex.Pages.MainPage;
using GarreRex.Pages.PlaceMapPage;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex
{
    public partial class AppShell : Shell
    {
        private string _pageTitle;
        public string PageTitle
        {
            get => this._pageTitle;
            set
            {
                this._pageTitle = value;
                OnPropertyChanged();
            }
        }

        public AppShell()
        {
            // Set before InitializeComponent, so bindings created while the markup loads already
            // see the shared view model.
            this.BindingContext = App.ShellViewModel;

            this.InitializeComponent();

            // Each route name is the page's class name, so callers navigate with nameof strings,
            // as OnUserClicked does.
            Routing.RegisterRoute(nameof(CheckinPage), typeof(CheckinPage));
            Routing.RegisterRoute(nameof(WhereISitPage), typeof(WhereISitPage));
            Routing.RegisterRoute(nameof(ColleaguesLocationPage), typeof(ColleaguesLocationPage));
            Routing.RegisterRoute(nameof(ApprovalPage), typeof(ApprovalPage));
            Routing.RegisterRoute(nameof(UserInfoPage), typeof(UserInfoPage));
            Routing.RegisterRoute(nameof(RejectPage), typeof(RejectPage));
            Routing.RegisterRoute(nameof(ChangeLocationPage), typeof(ChangeLocationPage));
            Routing.RegisterRoute(nameof(AdhocBookingPage), typeof(AdhocBookingPage));
            Routing.RegisterRoute(nameof(LocalLoggingPage), typeof(LocalLoggingPage));
            Routing.RegisterRoute(nameof(PlaceMapPage), typeof(PlaceMapPage));

            if (Application.Current != null)
            {
                Application.Current.UserAppTheme = AppTheme.Light;
            }
        }

        /// <summary>
        /// Yields null when there is no application or the last window's page is not an AppShell.
        /// </summary>
        public static AppShell? Current => Application.Current?.Windows.Last().Page as AppShell;

        private void AppShell_OnNavigated(object sender, ShellNavigatedEventArgs e) =>
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.PageTitle = this.CurrentPage?.Title;
            });

        private void AppShell_OnNavigating(object sender, ShellNavigatingEventArgs e) =>
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.PageTitle = string.Empty;
            });

        private async void OnUserClicked(object sender, TappedEventArgs e)
        {
            // Returning early keeps repeated taps from pushing a second copy of the page.
            if(CurrentPage is UserInfoPage) { return; }

            await Current.GoToAsync($"{nameof(UserInfoPage)}");
        }
    }
}
