/*
 * Sends a check-in to the BookingAPI mobile endpoint and returns the resulting request, showing a
 * popup and returning null on any failure.
 */
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services
{
    /// <summary>
    /// Not an ObservableObject, so RequestsAreLoading and SendingRequests are plain properties that
    /// raise no change notifications.
    /// </summary>
    public class CheckinService : ICheckinService
    {
        private readonly ExternalHttpClient _httpClient;

        public bool RequestsAreLoading { get; private set; } = false;
        public bool SendingRequests { get; private set; } = false;

        public CheckinService(ExternalHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<RequestLoadPropertiesDto> CheckInT(SimpleAdhocDto req)
        {
            RequestsAreLoading = true;

            var requestPath = "Mobile/checkin";
            // Both ends of the period on req are replaced with their AsUtc result before it is
            // posted.
            req.DateFrom = req.DateFrom.AsUtc();
            req.DateTo = req.DateTo.AsUtc();
            try
            {
                var loadedRequests = await _httpClient.Post<RequestLoadPropertiesDto>(requestPath, req, ApiType.BookingAPI);
                RequestsAreLoading = false;

                // Returned as received, so a null response passes straight through, the same value
                // the catches use for failure.
                return loadedRequests;

            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
                return null;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
                return null;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
                return null;
            }
        }
    }
}
