/*
 * Ad-hoc service contract exposing loading and sending flags and remote location loading.
 */
using GarreRex.API.DataModels.Remotes;

namespace GarreRex.API.Services.Interfaces;

public interface IAdhocService
{
    bool RequestsAreLoading { get;  }
    bool SendingRequests { get;  }
    
    Task<RemoteTypeCollectionDto> LoadRemoteWorkLocations();
}
