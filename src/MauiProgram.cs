/*
 * Builds the MAUI app: it registers toolkit, DevExpress, barcode and Firebase extensions and
 * fonts, then loads an embedded JSON file into the app configuration. Services, repositories and
 * pages go into the container with singleton or transient lifetimes. GetService later reaches that
 * container through the running main page, so it only works after the UI is attached.
 */
using System.Reflection;
using CommunityToolkit.Maui;
using DevExpress.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ZXing.Net.Maui.Controls;
using GarreRex.API.Services;
using GarreRex.API.Services.Interfaces;
using GarreRex.Extentions;
using GarreRex.MsalClient.MSGraph;
using GarreRex.MsalClient.MSGraph.Interfaces;
using GarreRex.Pages;
using GarreRex.Pages.AdHoc;
using GarreRex.Pages.ColleaguesLocation;
using GarreRex.Pages.MainPage;
using GarreRex.Pages.PlaceMapPage;
using GarreRex.Settings;
using GarreRex.Utils;
using GarreRex.ViewModels.Pages;
using PlaceService = GarreRex.API.Services.Interfaces.PlaceService;

namespace GarreRex;

using CollectionView = DevExpress.Maui.CollectionView;
using Editors = DevExpress.Maui.Editors;
using Scheduler = DevExpress.Maui.Scheduler;

public static class MauiProgram
{
    private static IServiceProvider? _serviceProvider;
    public static MauiApp CreateMauiApp()
    {
        // Each Use call adds its library's handlers and services to the builder before Build runs.
        var builder = MauiApp.CreateBuilder()
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseDevExpress()
            .UseDevExpressCollectionView()
            .UseDevExpressControls()
            .UseDevExpressEditors()
            .UseDevExpressScheduler()
            .UseBarcodeReader()
            .RegisterFirebaseServices()
            .ConfigureFonts(fonts =>
            {
                // The second argument is the alias markup uses to refer to each font file.
                fonts.AddFont("opensans-regular.ttf", "OpenSansRegular");
                fonts.AddFont("opensans-semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("dxicons.ttf", "dxIcons");
                fonts.AddFont("dxiconsmaterial.ttf", "dxIconsMaterial");
                fonts.AddFont("mop-icons.ttf", "mop-icons");
            });

        string resourceName = $"{Assembly.GetExecutingAssembly().GetName().Name}.appsettings.json";
        resourceName = $"{Assembly.GetExecutingAssembly().GetName().Name}.appsettings.Obnetra.Production.json";
        using Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        // The JSON becomes a standalone configuration that is merged into the app configuration
        // below.
        var config = new ConfigurationBuilder().AddJsonStream(stream).Build();
        
        builder.Services.AddLocalization();
        builder.Services.Configure<BookingApiSettings>(settings => { });
        builder.Services.Configure<PcaSettings>(s => { });

		// After this merge, MainApplication can read the "PCA" section from app.Configuration.
		builder.Configuration.AddConfiguration(config);

        builder.Services.AddMemoryCache();
        
        builder.ConfigureMauiHandlers(handlers =>
        {
        });
        
        // Transient registrations create a new instance per resolution; the singletons below share
        // one instance for the app's lifetime.
        builder.Services.AddTransient<IAdhocService, AdhocService>();
        
        // Repositories are singletons, so any state they hold is shared by every page and service
        // that receives them.
        builder.Services.AddSingleton<RemoteLocationRepository>();
        builder.Services.AddSingleton<AppDataRepository>();
        builder.Services.AddSingleton<AddressesRepository>();
        builder.Services.AddSingleton<AdHocBookingRepository>();
        builder.Services.AddSingleton<FindColleaguesRepository>();
        builder.Services.AddSingleton<LoggingRepository>();
        builder.Services.AddSingleton<UserAvatarRepository>();
        builder.Services.AddSingleton<UserInfoRepository>();
        
        builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
        builder.Services.AddSingleton<FirebaseService>();

        builder.Services.AddTransient<IUserInfoService, UserInfoService>();

        builder.Services.AddSingleton<AdHocBookingBrokerService>();

        builder.Services.AddTransient<IBookingService, BookingService>();
        
        builder.Services.AddTransient<IPlaceService, PlaceService>();
        builder.Services.AddTransient<IApprovalService, ApprovalService>();
        builder.Services.AddTransient<ICheckinService, CheckinService>();
        builder.Services.AddTransient<ICountryConfigurationService, CountryConfigurationService>();

        //IMsGraphClientHelper
        builder.Services.AddTransient<IMsGraphClientHelper, MsGraphClientHelper>();
        builder.Services.AddTransient<IMsGraphService, MsGraphService>();
        
        builder.Services.AddTransient<ITemporaryBookingService, TemporaryBookingService>();
        builder.Services.AddTransient<IFinalBookingService, FinalBookingService>();
        builder.Services.AddTransient<IGlobalUserSettingsService, GlobalUserSettingsService>();
        builder.Services.AddTransient<IInstantParkingRequests, InstantParkingRequestsRepository>();

        //Pages
        builder.Services.AddSingleton<MainPage>();
        builder.Services.AddTransient<ApprovalPage>();
        builder.Services.AddTransient<RejectPage>();
        builder.Services.AddTransient<RejectViewModel>();
        builder.Services.AddTransient<CheckinPage>();
        builder.Services.AddTransient<CheckinViewModel>();
        builder.Services.AddTransient<WhereISitPage>();
        builder.Services.AddTransient<ColleaguesLocationPage>();
        builder.Services.AddTransient<ApprovalPage>();
        builder.Services.AddTransient<UserInfoPage>();
        builder.Services.AddTransient<AdhocBookingPage>();
        builder.Services.AddTransient<ChangeLocationPage>();
        builder.Services.AddSingleton<SettingPage>();
        builder.Services.AddSingleton<SettingViewModel>();
        builder.Services.AddSingleton<LocalLoggingPage>();
        builder.Services.AddSingleton<PlaceMapPage>();
        builder.Services.AddSingleton<ShellViewModel>();
        
        builder.Services.AddSingleton<ExternalHttpClient>();
        
        builder.Services.AddSingleton<MessagePopup>();
        
        // Registers the existing platform Connectivity instance instead of letting the container
        // construct one.
        builder.Services.AddSingleton(Connectivity.Current);
        builder.Logging.AddDebug();

        // Initializes the DevExpress control libraries before the app is built.
        CollectionView.Initializer.Init();
        DevExpress.Maui.Controls.Initializer.Init();
        Editors.Initializer.Init();
        Scheduler.Initializer.Init();

        return builder.Build();
    }
    
    /// <summary>
    /// Resolves a service outside constructor injection, for example from code-behind or static
    /// helpers.
    /// </summary>
    public static T? GetService<T>()
    {
        // The provider is looked up once and cached in a static field for all later calls.
        if (_serviceProvider == null)
        {
            // Reached through the current main page's handler context; if the app, page, handler
            // or context is still null, this throws InvalidOperationException.
            _serviceProvider = Application.Current?.MainPage?.Handler?.MauiContext?.Services ?? throw new InvalidOperationException();
        }
        // GetRequiredService throws when T is not registered, so the nullable return type never
        // yields null here.
        return _serviceProvider.GetRequiredService<T>();
    }
}
