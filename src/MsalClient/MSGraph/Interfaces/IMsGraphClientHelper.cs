/*
 * Graph client helper: provides a GraphServiceClient and an access token that may be null.
 */
using Microsoft.Graph;
namespace GarreRex.MsalClient.MSGraph.Interfaces;

public interface IMsGraphClientHelper
{
    Task<GraphServiceClient> GetGraphServiceClientAsync();
    Task<string?> GetAccessTokenAsync();
}
