/*
 * Declares no members, so implementing it adds no required methods.
 */
namespace GarreRex.API.Services.Interfaces;

public interface IInstantParkingRequests
{
}
