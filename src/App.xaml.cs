/*
 * Handles the app's startup and its incoming links: the injected shell view model is kept in a
 * static property, the window is built around AppShell, and link URLs whose first path segment is
 * "checkin" open the check-in page with the link's query and then start that page's loading.
 */
using DevExpress.Maui.Core;
using GarreRex.Settings;
using GarreRex.ViewModels.Pages;
using Plugin.Firebase.CloudMessaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Identity.Client;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using ZXing.Aztec.Internal;
using System;
using Plugin.Firebase.Auth.Abstractions;
using Microsoft.Maui.Platform;
using System.Runtime;

namespace GarreRex { 
    public partial class App : Application {

        public static PcaSettings PcaSettings { get; set; }

        public static ShellViewModel ShellViewModel { get; private set; }

        public App(ShellViewModel viewModel, IServiceProvider serviceProvider, IConfiguration configuration) {

            InitializeComponent();
            // Stored statically so code outside the DI container can reach the shell view model.
            ShellViewModel = viewModel;

        }

        protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState activationState) {
            return new Window(new AppShell());
        }

        public async Task OpenFromLink(string url) {
            var window = this.Windows.Last();
            Uri uri = new Uri(url);
            if (uri.Segments.Length < 2) return;
            if (uri.Segments[1].ToLower() == "checkin") {
                // Query keeps its leading "?", so the route becomes "CheckinPage?id=5"; values are
                // lowercased too.
                var para = uri.Query.ToLower();
                await AppShell.Current.GoToAsync(("CheckinPage" + para));
                // Runs after navigation completes, so CurrentPage is the new check-in page.
                await ((AppShell.Current.CurrentPage.BindingContext as CheckinViewModel).onLoaded_T());
            }
        }

    }

}
