/*
 * Shows a web map in an embedded browser for a place and date passed in as Shell query parameters.
 * On load the page blanks the browser and shows a shimmer. It then gets an API token and a Graph
 * token and packs them, with the user's email, id and language, into cookies scoped to the base
 * URI's host. Finally it loads the map URL with those cookies, or navigates back if any input or
 * token is missing.
 */
using System.Globalization;
using System.Net;
using DevExpress.Maui.Controls;
using Microsoft.Extensions.Configuration;
using Microsoft.Identity.Client;
using GarreRex.API.Services;
using GarreRex.MsalClient;
using GarreRex.MsalClient.MSGraph.Interfaces;
using GarreRex.Pages.Basic;
using GarreRex.Settings;
using GarreRex.Utils;
using Cookie = System.Net.Cookie;

namespace GarreRex.Pages.PlaceMapPage;

[QueryProperty(nameof(PlaceId), "placeId")]
[QueryProperty(nameof(Date), "date")]
[QueryProperty(nameof(ColEmail), "colEmail")]
[QueryProperty(nameof(ColId), "colId")]
public partial class PlaceMapPage : OrientedContentPage
{
	private readonly IMsGraphClientHelper _msGraphHelper;
	private readonly WebMapAppSettings    _webAppSettings;
	private readonly LoggingRepository     _loggingRepo;

	string? _colId;
	public string ColId
	{
		get => _colId;
		set
		{
			if (value == _colId)
				return;
			_colId = value;
		}
	}
	
	string? _colEmail;
	public string ColEmail
	{
		get => _colEmail;
		set
		{
			if (value == _colEmail) return;
			_colEmail = value;
		}
	}

	string? _placeId;
	public string PlaceId
	{
		get => _placeId;
		set
		{
			if(value == _placeId) return;
			_placeId = value;
		}
	}

	DateTime _date;
	public DateTime Date
	{
		get => _date;
		set
		{
			if(value == _date) return;
			_date = value;
		}
	}

	public PlaceMapPage(IConfiguration configuration, IMsGraphClientHelper msGraphHelper, LoggingRepository loggingRepo)
	{
		_msGraphHelper = msGraphHelper;
		// GetRequiredSection throws when the WebMapApp section is absent, so missing configuration
		// fails when the page is constructed.
		_webAppSettings = configuration.GetRequiredSection("WebMapApp").Get<WebMapAppSettings>()!;
		_loggingRepo = loggingRepo;

		InitializeComponent();
	}

	private async void tryNavigate()
	{
		// Date equal to DateTime.MinValue means no date query arrived, because MinValue is the
		// DateTime default.
		if (string.IsNullOrEmpty(PlaceId) || Date == DateTime.MinValue)
		{
			await AppShell.Current.GoToAsync("..");
			return;
		}
		var cc = await SetupCookies();
		// A null container means SetupCookies has already navigated back and shown a message.
		if (cc == null) return;
		// The u format writes yyyy-MM-dd HH:mm:ssZ, with a space that the Replace below turns into
		// %20. Email and id are escaped and default to empty strings when unset.
		var url = $"{_webAppSettings.BaseUri}?ver=1.1&placeId={PlaceId}&date={Date.ToUniversalTime():u}&colEmail={Uri.EscapeDataString(ColEmail ?? "")}&colId={Uri.EscapeDataString(ColId ?? "")}";
		
		_loggingRepo.LogInfo("Navigating to", url, "", "", LoggingDataType.Info);
		
		// Cookies are assigned before Source so that the first request to the map carries the
		// tokens.
		MainThread.BeginInvokeOnMainThread(() =>
			                                   {
				                                   Browser.Cookies = cc;
				                                   Browser.Source = new UrlWebViewSource()
				                                   {
					                                   Url = url.Replace(" ", "%20")
				                                   };
			                                   });
		_isNavigating = true;
	}

	/// <summary>
	/// On success, every cookie is scoped to the host of BaseUri and expires one day after the
	/// local current time.
	/// </summary>
	private async Task<CookieContainer> SetupCookies()
	{
		var cookies = new CookieContainer();

		var uri = new Uri(_webAppSettings.BaseUri, UriKind.RelativeOrAbsolute);
		var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

		string accessToken;
		string idToken;
		string email;
		string userId;
		try
		{
			// First we try to acquire the silent token to the API

			var authResult = await PCAWrapper.Instance.AcquireTokenSilentAsync(PCAWrapper.Scopes);

			// The null-conditional reads only fail the step when the access token is missing. The
			// id token, email and user id may still be null.
			accessToken = authResult?.AccessToken;
			idToken = authResult?.IdToken;
			email = authResult?.Account?.Username;
			userId = authResult?.UniqueId;
			if (string.IsNullOrEmpty(accessToken))
			{
				throw new Exception("Token is missing");
			}
		}
		catch (Exception e)
		{
			await AppShell.Current.GoToAsync("..");
			await MessagePopup.ShowOkMessage(GarreRex.Resources.localization.MapCantBeStartedTitle,
			                                 GarreRex.Resources.localization.MapCantBeStartedTheTokenIsMissing);
			_loggingRepo.LogError("Problem with getting idToken", e);
			return null;
		}

		string msGraphToken;
		try
		{
			// Runs only after the API token succeeded. An empty Graph token is thrown so it takes
			// the same back-and-notify path as a real error.
			msGraphToken = await _msGraphHelper.GetAccessTokenAsync();
			if (string.IsNullOrEmpty(msGraphToken))
			{
				throw new Exception("Graph Token is missing");
			}
		}
		catch (Exception e)
		{
			await AppShell.Current.GoToAsync("..");
			await MessagePopup.ShowOkMessage(GarreRex.Resources.localization.MapCantBeStartedTitle,
			                                 GarreRex.Resources.localization.MapCantBeStartedTheGraphTokenIsMissing);
			_loggingRepo.LogError("Problem with getting msGraphToken", e);
			return null;
		}

		var apiCookie = new Cookie()
		{
			Name = "apiToken",
			Expires = DateTime.Now.AddDays(1),
			Value = accessToken,
			Domain = uri.Host,
		};
		cookies.Add(uri, apiCookie);

		var idTokenCookie = new Cookie()
		{
			Name = "idToken",
			Expires = DateTime.Now.AddDays(1),
			Value = idToken,
			Domain = uri.Host,
			Path = "/"
		};
		cookies.Add(uri, idTokenCookie);

		var emailCookie = new Cookie()
		{
			Name = "email",
			Expires = DateTime.Now.AddDays(1),
			Value =  email ?? string.Empty,
			Domain = uri.Host,
			Path = "/"
		};
		cookies.Add(uri, emailCookie);

		var userIdCookie = new Cookie()
		{
			Name = "userId",
			Expires = DateTime.Now.AddDays(1),
			Value =  userId ?? string.Empty,
			Domain = uri.Host,
			Path = "/"
		};
		cookies.Add(uri, userIdCookie);

		if (language != "cs" && language != "en") //different than en and cs, set as en
			language = "en";

		var languageCookie = new Cookie
		{
			Name = "lang",
			Expires = DateTime.Now.AddDays(1),
			Value = language,
			Domain = uri.Host,
			Path = "/"
		};
		cookies.Add(uri, languageCookie);
		
		var gratTokenCookie = new Cookie
		{
			Name = "graphToken",
			Expires = DateTime.Now.AddDays(1),
			Value = msGraphToken,
			Domain = uri.Host,
			Path = "/"
		};
		
		cookies.Add(uri, gratTokenCookie);

		return cookies;
	}

	/// <summary>
	/// Runs on each load. Switching to about:blank hides a map from an earlier visit, and clearing
	/// _isNavigating keeps the blank page's Navigated event from revealing the browser.
	/// </summary>
	private void PlaceMapPage_OnLoaded(object? sender, EventArgs e)
	{
		Browser.Source = new UrlWebViewSource()
		{
			Url = "about:blank"
		};
		Shimmer.IsVisible = true;
		Browser.IsVisible = false;
		_isNavigating = false;

		// tryNavigate runs on the UI thread, so its navigation and popups do too.
		tryNavigate();
	}

	private bool _isNavigating = false;

	/// <summary>
	/// The shimmer is swapped for the browser only after tryNavigate has started a real, non-blank
	/// load.
	/// </summary>
	private async void Browser_Navigated(object? sender, WebNavigatedEventArgs e)
	{
		if (e.Url != "about:blank" && _isNavigating)
		{
			Shimmer.IsVisible = false;
			Browser.IsVisible = true;
		}
	}
}
