/*
 * Builds a Microsoft Graph client that authenticates through an MSAL public client application.
 * The constructor takes app values from App.PcaSettings and PlatformConfig, a fixed scope list and
 * the configured Graph base URI, then builds the MSAL application. GetGraphServiceClientAsync gets
 * a token through GetAccessTokenAsync and wraps it in a fixed credential. GetAccessTokenAsync
 * first tries the first cached account silently, then falls back to interactive sign-in.
 */
using Azure.Core;

using Microsoft.Extensions.Configuration;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Authentication.Azure;

using GarreRex.MsalClient.MSGraph.Interfaces;
using GarreRex.MsalClient.MSGraph.Models;


namespace GarreRex.MsalClient.MSGraph;
public class MsGraphClientHelper : IMsGraphClientHelper
{
    private readonly AzureAdSetting _azureAdSetting;
    private readonly MsGraphApiSettings _msGraphSettings;
    private readonly IPublicClientApplication _publicClientApplication;

    public MsGraphClientHelper(IConfiguration configuration)
    {

        _azureAdSetting = new AzureAdSetting { Authority = App.PcaSettings.Authority, ClientId = App.PcaSettings.ClientId, TenantId = App.PcaSettings.TenantId, RedirectUri = PlatformConfig.Instance.RedirectUri,ClientSecret=App.PcaSettings.ClientSecret};
        // MsGraphApi:BaseUri must be configured, because GetGraphServiceClientAsync parses it with
        // new Uri.
        _msGraphSettings = new MsGraphApiSettings { Scopes = new List<string> { "openid", "People.Read", "profile", "User.Read", "User.ReadBasic.All" }, BaseUri = configuration["MsGraphApi:BaseUri"] };
        // The MSAL redirect URI takes the form msal{ClientId}://auth, and the true argument to
        // WithAuthority turns on authority validation.
        _publicClientApplication = PublicClientApplicationBuilder
            .Create(_azureAdSetting.ClientId)
            .WithRedirectUri($"msal{_azureAdSetting.ClientId}://auth")
            .WithTenantId(_azureAdSetting.TenantId)
            .WithAuthority(_azureAdSetting.Authority, true)
            .Build();
    }

    public async Task<GraphServiceClient> GetGraphServiceClientAsync()
    {
        // The token is fetched once, when the client is built. Every Graph request made through
        // this client reuses that same token. It is sent only to allowed hosts, so the configured
        // Graph host is the one allowed.
        var credential = new MsalTokenCredential(new ValueTask<AccessToken>(new AccessToken(await GetAccessTokenAsync(), DateTimeOffset.MaxValue)));
        // Only the host part of BaseUri goes on the allowed-host list. A missing or relative
        // BaseUri makes new Uri throw.
        return new GraphServiceClient(new AzureIdentityAuthenticationProvider(credential, new[] { new Uri(_msGraphSettings.BaseUri).Host }, scopes: _msGraphSettings.Scopes.ToArray()), _msGraphSettings.BaseUri);
    }

    public async Task<string> GetAccessTokenAsync()
    {
        try
        {
            var accounts = await _publicClientApplication.GetAccountsAsync();
            // With no cached account, firstAccount is null. The silent call then throws
            // MsalUiRequiredException, and control passes to the interactive branch.
            var firstAccount = accounts.FirstOrDefault();
            var authResult = await _publicClientApplication
                .AcquireTokenSilent(_msGraphSettings.Scopes, firstAccount)
                .ExecuteAsync();
            return authResult.AccessToken;
        }
        catch (MsalUiRequiredException)
        {
            // Other MSAL exceptions are not caught and reach the caller. Sign-in runs in an
            // embedded web view parented to PlatformConfig.Instance.ParentWindow, so that must be
            // set beforehand.
            var authResult = await _publicClientApplication
                .AcquireTokenInteractive(_msGraphSettings.Scopes)
                .WithParentActivityOrWindow(PlatformConfig.Instance.ParentWindow)
                .WithUseEmbeddedWebView(true)
                .ExecuteAsync();
            return authResult.AccessToken;
        }
    }
    

}
