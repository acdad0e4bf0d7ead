using Microsoft.Identity.Client;

namespace GarreRex.MsalClient;

/// <summary>
/// The app's MSAL client, built on first use from App.PcaSettings and PlatformConfig.
/// </summary>
public class PCAWrapper
{
    private static PCAWrapper _instance;

    private readonly IPublicClientApplication _publicClientApplication;

    private PCAWrapper()
    {
        _publicClientApplication = PublicClientApplicationBuilder
            .Create(App.PcaSettings.ClientId)
            .WithTenantId(App.PcaSettings.TenantId)
            .WithAuthority(App.PcaSettings.Authority)
            .WithRedirectUri(PlatformConfig.Instance.RedirectUri)
            .Build();
    }

    /// <summary>
    /// Single shared instance; it is created on first access, after App.PcaSettings has been read.
    /// </summary>
    public static PCAWrapper Instance => _instance ??= new PCAWrapper();

    public static string[] Scopes => App.PcaSettings.Scopes;

    /// <summary>
    /// Token for the first cached account; throws MsalUiRequiredException when none is signed in.
    /// </summary>
    public async Task<AuthenticationResult> AcquireTokenSilentAsync(string[] scopes)
    {
        var accounts = await _publicClientApplication.GetAccountsAsync();
        return await _publicClientApplication
            .AcquireTokenSilent(scopes, accounts.FirstOrDefault())
            .ExecuteAsync();
    }

    public async Task<AuthenticationResult> AcquireTokenInteractiveAsync(string[] scopes)
    {
        return await _publicClientApplication
            .AcquireTokenInteractive(scopes)
            .WithParentActivityOrWindow(PlatformConfig.Instance.ParentWindow)
            .ExecuteAsync();
    }

    /// <summary>
    /// Removes every cached account, so the next sign-in is interactive.
    /// </summary>
    public async Task SignOutAsync()
    {
        foreach (var account in await _publicClientApplication.GetAccountsAsync())
        {
            await _publicClientApplication.RemoveAsync(account);
        }
    }
}
