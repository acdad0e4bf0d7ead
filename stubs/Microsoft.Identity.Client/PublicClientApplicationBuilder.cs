// Stand-in for Microsoft.Identity.Client (sign-in; no Entra ID, browser or web view here):
// the builder chain the app uses. Redirect URI, tenant and authority only matter for a real
// browser round trip, so they are accepted and not used; the client id picks the account cache.
namespace Microsoft.Identity.Client;

public sealed class PublicClientApplicationBuilder
{
    private readonly string _clientId;

    private PublicClientApplicationBuilder(string clientId) => _clientId = clientId;

    public static PublicClientApplicationBuilder Create(string clientId) => new(clientId);

    public PublicClientApplicationBuilder WithRedirectUri(string? redirectUri) => this;

    public PublicClientApplicationBuilder WithTenantId(string? tenantId) => this;

    public PublicClientApplicationBuilder WithAuthority(string? authority, bool validateAuthority = true) => this;

    public IPublicClientApplication Build() => new PublicClientApplication(_clientId);
}
