/*
 * Sends one booking save request to the booking API's saveRequests endpoint, wrapped in a
 * single-item list. A null input is only logged, and the API is not called. A partial success is
 * logged as a warning and shown to the user, but the method still returns normally. An outright
 * failure becomes a BusinessLayerException. Every exception from the call is logged and rethrown,
 * so callers must handle save errors themselves.
 */
using GarreRex.API.DataModels.Common;
using GarreRex.API.DataModels.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services;

public class FinalBookingService : IFinalBookingService
{
    private readonly ExternalHttpClient _httpClient;
    private readonly LoggingRepository _loggingRepo;

    public FinalBookingService(ExternalHttpClient httpClient, LoggingRepository loggingRepo)
    {
        _httpClient = httpClient;
        _loggingRepo = loggingRepo;
    }

    public async Task SaveAdHocChanges(SaveRequestsInputDto? saveItem)
    {
        if (saveItem == null)
        {
            // A null input is logged as an error, and the method returns after a short delay
            // without calling the API or throwing.
            _loggingRepo.LogInfo(nameof(SaveAdHocChanges) + " Error", "Input save item is null", LoggingDataType.Error);
            await Task.Delay(10);
            return;
        }

        var listOfSaveItems = new List<SaveRequestsInputDto>();
        try
        {
            listOfSaveItems.Add(saveItem);
            _loggingRepo.LogInfo(nameof(SaveAdHocChanges) + " Sending request to API with SaveRequestsInputDto.", LoggingDataType.Info);
            // IMPORTANT: Only one save item into the list can be passed, no multi save, yet
            var res = await _httpClient.PostRaw<ResultInfoDoWithErrorsDto>("Scheduler_T/saveRequests",
                listOfSaveItems, ApiType.BookingAPI);

            // PARTIALLY_SUCCESS falls through: the user sees the returned messages, but no
            // exception is raised and the caller treats the save as done.
            if (res.Result == ResultInfoEnum.PARTIALLY_SUCCESS)
            {
                var usrMessage = res.MessagesToString();
                _loggingRepo.LogInfo(nameof(SaveAdHocChanges) + " Save "
                                                              + nameof(ResultInfoEnum.PARTIALLY_SUCCESS), usrMessage,
                    LoggingDataType.Warning);
                await MessagePopup.ShowOkMessage(localization.SaveBookingErrorCaption, usrMessage);
            }

            // This exception is thrown inside the try, so the first catch below logs it with the
            // API's error text before rethrowing it.
            if (res.Result == ResultInfoEnum.FAILED)
                throw new BusinessLayerException(res.ErrorsToString());
        }
        catch (BusinessLayerException businessLayerException)
        {
            _loggingRepo.LogInfo(nameof(SaveAdHocChanges) + " Save Error while sending request to API with SaveRequestsInputDto.",
                businessLayerException.Message, LoggingDataType.Error);
            // A bare throw rethrows the same exception with its original stack trace, so the
            // caller still gets the BusinessLayerException type.
            throw;
        }
        catch (Exception exception)
        {
            _loggingRepo.LogInfo(nameof(SaveAdHocChanges) + " Save Error while sending request to API with SaveRequestsInputDto.",
                exception.Message, LoggingDataType.Error);
            // Any other failure, such as a transport error from PostRaw, is logged the same way
            // and rethrown unchanged.
            throw;
        }
    }
}
