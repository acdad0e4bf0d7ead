// Stand-in for Microsoft.Identity.Client: the token requests the app makes, silent and interactive.
namespace Microsoft.Identity.Client;

public sealed class AcquireTokenSilentParameterBuilder
{
    private readonly PublicClientApplication _app;
    private readonly IEnumerable<string> _scopes;
    private readonly IAccount? _account;

    internal AcquireTokenSilentParameterBuilder(PublicClientApplication app, IEnumerable<string> scopes, IAccount? account)
    {
        _app = app;
        _scopes = scopes;
        _account = account;
    }

    /// <summary>Answers from the account cache; an account that is not there needs a sign-in.</summary>
    public Task<AuthenticationResult> ExecuteAsync()
    {
        var account = _app.FindAccount(_account);
        if (account == null)
            return Task.FromException<AuthenticationResult>(new MsalUiRequiredException(
                _account == null ? "No account is signed in." : $"{_account.Username} is not signed in."));
        return Task.FromResult(new AuthenticationResult(_app.ClientId, account, _scopes));
    }
}

public sealed class AcquireTokenInteractiveParameterBuilder
{
    private readonly PublicClientApplication _app;
    private readonly IEnumerable<string> _scopes;

    internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app, IEnumerable<string> scopes)
    {
        _app = app;
        _scopes = scopes;
    }

    // There is no web view or parent window to show a sign-in page in; the account comes from
    // GARREREX_ACCOUNT (see PublicClientApplication).
    public AcquireTokenInteractiveParameterBuilder WithUseEmbeddedWebView(bool useEmbeddedWebView) => this;

    public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object? parent) => this;

    public Task<AuthenticationResult> ExecuteAsync()
    {
        try
        {
            return Task.FromResult(new AuthenticationResult(_app.ClientId, _app.SignIn(), _scopes));
        }
        catch (MsalException ex)
        {
            return Task.FromException<AuthenticationResult>(ex);
        }
    }
}
