// Stand-in for Microsoft.Identity.Client: a public client whose accounts live in one cache per
// client id, shared by every client object of the process, as the token cache on a phone is.
// Interactive sign-in signs in the account named by the environment variable GARREREX_ACCOUNT
// (its mail), read at each call, and is refused when the variable is unset.
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Identity.Client;

internal sealed class PublicClientApplication : IPublicClientApplication
{
    internal const string AccountVariable = "GARREREX_ACCOUNT";

    private static readonly Dictionary<string, List<Account>> Caches = new();

    private readonly List<Account> _accounts;

    internal string ClientId { get; }

    internal PublicClientApplication(string clientId)
    {
        ClientId = clientId;
        lock (Caches)
        {
            if (!Caches.TryGetValue(clientId, out _accounts!))
                Caches[clientId] = _accounts = new List<Account>();
        }
    }

    public Task<IEnumerable<IAccount>> GetAccountsAsync()
    {
        lock (_accounts)
            return Task.FromResult<IEnumerable<IAccount>>(_accounts.ToArray());
    }

    public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount? account)
        => new(this, scopes, account);

    public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        => new(this, scopes);

    public Task RemoveAsync(IAccount account)
    {
        lock (_accounts)
            _accounts.RemoveAll(a => a.Username.Equals(account.Username, StringComparison.OrdinalIgnoreCase));
        return Task.CompletedTask;
    }

    /// <summary>The cached account of that user, or null when it is not (or no longer) signed in.</summary>
    internal Account? FindAccount(IAccount? account)
    {
        if (account == null)
            return null;
        lock (_accounts)
            return _accounts.Find(a => a.Username.Equals(account.Username, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Signs in the account of GARREREX_ACCOUNT and puts it first in the cache.</summary>
    internal Account SignIn()
    {
        var mail = Environment.GetEnvironmentVariable(AccountVariable)?.Trim();
        if (string.IsNullOrEmpty(mail))
            throw new MsalClientException(
                $"Sign-in refused: no account to sign in ({AccountVariable} is not set).");

        var account = new Account(mail);
        lock (_accounts)
        {
            _accounts.RemoveAll(a => a.Username.Equals(mail, StringComparison.OrdinalIgnoreCase));
            _accounts.Insert(0, account);
        }
        return account;
    }
}

internal sealed class Account : IAccount
{
    public string Username { get; }

    /// <summary>Display name made from the mail's local part: jan.novak -> Jan Novak.</summary>
    public string Name { get; }

    /// <summary>Stable object id: the MD5 hash of the lower-case mail (UTF-8) read as a GUID.</summary>
    public Guid ObjectId { get; }

    public Account(string mail)
    {
        Username = mail;
        var local = mail.Split('@')[0];
        Name = string.Join(' ', local.Split('.', '_', '-')
            .Where(p => p.Length > 0)
            .Select(p => char.ToUpperInvariant(p[0]) + p[1..]));
        ObjectId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(mail.ToLowerInvariant())));
    }
}
