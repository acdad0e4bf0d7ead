/*
 * Temporary booking contract: update one ad-hoc request's temporary booking, and release those
 * named in a string list.
 */
using GarreRex.API.DataModels.Requests.T;
using GarreRex.APP.DataModels.Requests;

namespace GarreRex.API.Services.Interfaces;

public interface ITemporaryBookingService
{
    Task<TempBookingOutDto> UpdateTempRequest(AdHocRequestDo itemRequest);
    Task ReleaseUpdateTempRequest(List<string> toRemove);
}
