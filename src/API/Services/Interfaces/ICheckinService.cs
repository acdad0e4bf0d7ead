/*
 * Check-in contract with loading and sending flags and a check-in call.
 */
using GarreRex.API.DataModels.Requests.T;

namespace GarreRex.API.Services.Interfaces;

public interface ICheckinService
{
    bool RequestsAreLoading { get;  }
    bool SendingRequests { get;  }
    Task<RequestLoadPropertiesDto> CheckInT(SimpleAdhocDto req);
}
