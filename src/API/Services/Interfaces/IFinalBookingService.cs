/*
 * Saves a set of ad-hoc request changes, returning no result.
 */
using GarreRex.API.DataModels.Requests.T;

namespace GarreRex.API.Services.Interfaces;

public interface IFinalBookingService
{
    Task SaveAdHocChanges(SaveRequestsInputDto saveItem);
}
