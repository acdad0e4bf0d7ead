/*
 * A TokenCredential that returns the one token given at construction, ignoring the requested
 * scopes and the cancellation token, so every caller gets that same token.
 */
using Azure.Core;


namespace GarreRex.MsalClient.MSGraph.Models;

public class MsalTokenCredential : TokenCredential
{
    private readonly ValueTask<AccessToken> _token;

    public MsalTokenCredential(ValueTask<AccessToken> token)
    {
        _token = token;
    }

    public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return _token;
    }

    public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return _token.Result;
    }
}
