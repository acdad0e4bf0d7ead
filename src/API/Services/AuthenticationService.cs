using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Identity.Client;
using GarreRex.API.Services.Interfaces;
using GarreRex.MsalClient;
using GarreRex.Utils;
using Localization = GarreRex.Resources.localization;

namespace GarreRex.API.Services;

/// <summary>
/// Signs the user in and out through PCAWrapper and hands the access token to ExternalHttpClient
/// for the API calls.
/// </summary>
public partial class AuthenticationService : ObservableObject, IAuthenticationService
{
    private readonly ExternalHttpClient _httpClient;
    private readonly LoggingRepository _loggingRepo;

    [ObservableProperty] private string userName;
    [ObservableProperty] private bool isLoggedIn;

    public AuthenticationService(ExternalHttpClient httpClient, LoggingRepository loggingRepo)
    {
        _httpClient = httpClient;
        _loggingRepo = loggingRepo;
    }

    public async Task Login()
    {
        try
        {
            AuthenticationResult authResult;
            try
            {
                // A cached account signs in silently.
                authResult = await PCAWrapper.Instance.AcquireTokenSilentAsync(PCAWrapper.Scopes);
            }
            catch (MsalUiRequiredException ex)
            {
                // No usable cached account: interactive sign-in.
                _loggingRepo.LogInfo(Localization.exceptionAcquireTokenSilent, ex.Message, LoggingDataType.Warning);
                authResult = await PCAWrapper.Instance.AcquireTokenInteractiveAsync(PCAWrapper.Scopes);
            }

            // The token is set before IsLoggedIn, so the loads that the change starts already carry it.
            _httpClient.AccessToken = authResult.AccessToken;
            UserName = authResult.Account.Username;
            IsLoggedIn = true;
        }
        catch (MsalException ex)
        {
            _loggingRepo.LogError(Localization.FailedAuthenticationTitle, ex);
            await MessagePopup.ShowOkMessage(Localization.FailedAuthenticationTitle, ex.Message);
        }
    }

    public async Task Logout()
    {
        await PCAWrapper.Instance.SignOutAsync();
        _httpClient.AccessToken = string.Empty;
        IsLoggedIn = false;
        UserName = null;
        await MessagePopup.ShowOkMessage(Localization.signedOutTitle, Localization.signedOutMessage);
    }
}
