// Stand-in for Microsoft.Identity.Client: the result of a token request. The tokens are unsigned
// JWTs (header.payload. in base64url JSON) carrying preferred_username (the mail), name and oid.
using System.Buffers.Text;
using System.Text.Json;

namespace Microsoft.Identity.Client;

public sealed class AuthenticationResult
{
    public string AccessToken { get; }
    public string IdToken { get; }
    public IAccount Account { get; }
    /// <summary>The user's object id (oid).</summary>
    public string UniqueId { get; }

    internal AuthenticationResult(string clientId, Account account, IEnumerable<string> scopes)
    {
        Account = account;
        UniqueId = account.ObjectId.ToString();
        AccessToken = Jwt(account, "scp", string.Join(' ', scopes));
        IdToken = Jwt(account, "aud", clientId);
    }

    private static string Jwt(Account account, string claim, string value)
    {
        var payload = new Dictionary<string, string>
        {
            ["preferred_username"] = account.Username,
            ["name"] = account.Name,
            ["oid"] = account.ObjectId.ToString(),
            [claim] = value
        };
        return Part(new Dictionary<string, string> { ["alg"] = "none", ["typ"] = "JWT" }) + "." + Part(payload) + ".";
    }

    private static string Part(Dictionary<string, string> json)
        => Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(json));
}
