// Stand-in for Microsoft.Identity.Client: the client interface, with the members the app calls.
namespace Microsoft.Identity.Client;

public interface IPublicClientApplication
{
    Task<IEnumerable<IAccount>> GetAccountsAsync();

    AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount? account);

    AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);

    Task RemoveAsync(IAccount account);
}

public interface IAccount
{
    /// <summary>The signed-in user's mail.</summary>
    string Username { get; }
}
