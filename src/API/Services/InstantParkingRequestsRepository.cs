/*
 * Declares the instant-parking repository, whose constructor takes auth, user info and logging
 * services but keeps none of them.
 */
using GarreRex.API.Services.Interfaces;

namespace GarreRex.API.Services;

public class InstantParkingRequestsRepository:IInstantParkingRequests
{
    public InstantParkingRequestsRepository(IAuthenticationService authService, UserInfoRepository userInfoRepository, LoggingRepository loggingRepo)
    {
    }
}
