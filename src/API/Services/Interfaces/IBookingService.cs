/*
 * Booking service contract: load bookings for a date range, delete one, load recent requests, and
 * load a given user's bookings for a date.
 */
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.T;

namespace GarreRex.API.Services.Interfaces;

public interface IBookingService
{
    bool RequestsAreLoading { get; }
    Task<List<RequestLoadPropertiesDto>> LoadBookingAsync_T(DateTime from, DateTime to);
    Task<bool> DeleteBookingAsync(SimpleRequestDto request);
    Task<DefaultRequestsOutputDto> LoadLastRequests_T();
    Task<List<RequestLoadPropertiesDto>> LoadColleagueBookingAsync_T(DateTime date, string userId);
}
