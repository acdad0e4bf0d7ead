/*
 * Sends temporary booking holds to the booking API and releases them again. UpdateTempRequest maps
 * an ad hoc request to a SimpleTempBookingDto, with the temp type taken from the request type, and
 * posts it to Share/tempBooking; ReleaseUpdateTempRequest posts a list of ids to
 * Share/releaseTempBookings. Both log their steps through the shared LoggingRepository. When the
 * HTTP call throws, they log the exception and show an OK popup with its message instead of
 * rethrowing.
 */
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.DataModels.Temp;
using GarreRex.APP.DataModels.Requests;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Utils;
using GarreRex.Resources;

namespace GarreRex.API.Services;

public class TemporaryBookingService : ITemporaryBookingService
{
    private readonly ExternalHttpClient _httpClient;
    private readonly LoggingRepository _loggingRepo;

    public TemporaryBookingService(ExternalHttpClient httpClient, LoggingRepository loggingRepo)
    {
        _httpClient = httpClient;
        _loggingRepo = loggingRepo;
    }

    /// <inheritdoc/>
    public async Task<TempBookingOutDto?> UpdateTempRequest(AdHocRequestDo? itemRequest)
    {
        if (itemRequest == null)
        {
            // This overload stores the second string as ErrMessage.
            _loggingRepo.LogInfo("UpdateTempRequest Warning", "Input item request is null", LoggingDataType.Warning);
            await Task.Delay(100);
            return null;
        }

        TempTypes type = TempTypes.TEMP_TYPE_UNKNOWN;

        // Office maps to TEMP_TYPE_BOOKING and Parking to TEMP_TYPE_PARKING; any other type throws
        // NotImplementedException, which is outside the try and so reaches the caller.
        switch (itemRequest.RequestType)
        {
            case RequestType.Office:
                type = TempTypes.TEMP_TYPE_BOOKING;
                break;
            case RequestType.Parking:
                type = TempTypes.TEMP_TYPE_PARKING;
                break;
            default:
                throw new NotImplementedException();
        }

        var bookingDto = new SimpleTempBookingDto
        {
            Id = itemRequest.Id,
            DateFrom = itemRequest.DateFrom,
            DateTo = itemRequest.DateTo,
            PlaceId = itemRequest.PlaceId,
            TempTypeId = type
        };

        // Stays null if the post throws, so in that case the caller gets null after the popup.
        TempBookingOutDto res = null;

        try
        {
            _loggingRepo.LogInfo($"Updating temp request {itemRequest.Id} on URL Share/tempBooking", "Share/tempBooking", itemRequest.Id);
            res = await _httpClient.PostRaw<TempBookingOutDto>($"Share/tempBooking", bookingDto, ApiType.BookingAPI);

            // An error text in the response body is logged and the response is returned as it is,
            // so callers must check Error as well as null.
            if (!string.IsNullOrEmpty(res.Error))
            {
                _loggingRepo.LogInfo("Temp request error", "Share/tempBooking", "", res.Error, LoggingDataType.Error);
                return res;
            }

            // The fourth argument stores an empty ErrMessage, which IsErrMessageAvailable reports
            // as absent.
            _loggingRepo.LogInfo($"Temp request {itemRequest.Id} updated", "Share/tempBooking", itemRequest.Id, "");
        }
        catch (Exception exception)
        {
            _loggingRepo.LogInfo($"Error updating temp request {itemRequest.Id} on URL Share/tempBooking", "Share/tempBooking", itemRequest.Id, exception.Message, LoggingDataType.Error);
            await MessagePopup.ShowOkMessage(localization.apiResponseError, exception.Message);
        }

        return res;
    }

    /// <inheritdoc/>
    public async Task ReleaseUpdateTempRequest(List<string> toRemove)
    {
        var url = "Share/releaseTempBookings";

        // Null or empty input only logs a warning; nothing is sent.
        if (toRemove == null || toRemove.Count == 0)
        {
            _loggingRepo.LogInfo("ReleaseUpdateTempRequest Warning", "Input array of Ids is null or empty.", LoggingDataType.Warning);
            await Task.Delay(100);
            return;
        }

        try
        {
            _loggingRepo.LogInfo($"Cleaning ${toRemove.Count} temp requests on URL {url}", url: url);
            // The response is discarded; only whether the call throws matters.
            await _httpClient.PostRaw<object>(url, toRemove, ApiType.BookingAPI);
            _loggingRepo.LogInfo($"${toRemove.Count} Temp requests cleaned.", url: url);
        }
        catch (Exception exception)
        {
            _loggingRepo.LogInfo($"Error on URL {url} by cleaning ${toRemove.Count} temp requests.", url, string.Empty, exception.Message, LoggingDataType.Error);
            await MessagePopup.ShowOkMessage(localization.apiResponseError, exception.Message);
        }
    }
}
