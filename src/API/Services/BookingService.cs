/*
 * Client-side access to booking requests on the BookingAPI: loading one's own requests for a date
 * range, loading a colleague's requests for a day, loading the default requests and deleting one
 * request. Each call raises RequestsAreLoading before the HTTP call and lowers it on every exit,
 * and every failure is shown in a popup rather than thrown. The fallback value differs by method:
 * an empty list for the two list loaders, null for the default requests and false for deletion.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GarreRex.API.DataModels.Filters;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services
{
    public partial class BookingService : ObservableObject, IBookingService
    {
        private readonly ExternalHttpClient _httpClient;

        /// <summary>
        /// The toolkit strips the leading underscore, so this generates the public
        /// RequestsAreLoading property with change notification; the same holds for SendingRequests
        /// below.
        /// </summary>
        [ObservableProperty]
        private bool _requestsAreLoading = false;

        [ObservableProperty]
        private bool _sendingRequests = false;

        public BookingService(ExternalHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<RequestLoadPropertiesDto>> LoadBookingAsync_T(DateTime from, DateTime to)
        {
            // Empty list returned when the call fails or the server answers with null, so this
            // method never hands back null.
            var ret = new List<RequestLoadPropertiesDto>();
            RequestsAreLoading = true;

            var requestPath = "scheduler_T/loadExistingRequests";
            // from and to are sent unchanged, with no time-zone conversion here.
            var inputTimePeriod = new InputTimePeriodDto
            {
                DateFrom = from,
                DateTo = to,
            };
            try
            {
                var loadedRequests = await _httpClient.Post<RequestLoadPropertiesDto[]>(requestPath, inputTimePeriod, ApiType.BookingAPI);
                // Cleared before the null check so the flag also drops on a null server response.
                RequestsAreLoading = false;
                if (loadedRequests != null)
                {
                    return loadedRequests.ToList();
                }
            }
            catch (BusinessLayerException ex)
            {
                // Catches run from most specific to the general Exception, which C# requires; each
                // picks its own localized popup title.
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
            }
            return ret;
        }

        public async Task<bool> DeleteBookingAsync(SimpleRequestDto request)
        {
            RequestsAreLoading = true;
            var requestPath = "RequestsT/deleteRequest";
            // The endpoint takes a list, so the single request is wrapped in a one-element list.
            var dataList = new List<SimpleRequestDto> { request };
            try
            {
                var deleted = await _httpClient.Post<bool>(requestPath, dataList, ApiType.BookingAPI);
                RequestsAreLoading = false;
                // Returns the server's own boolean; false also covers every handled failure, so a
                // refused delete and an error look the same to the caller.
                return deleted;
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
                return false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
                return false;
            }
        }

        public async Task<DefaultRequestsOutputDto> LoadLastRequests_T()
        {
            RequestsAreLoading = true;
            var requestPath = "Scheduler_T/loadDefaultRequests";
            try
            {
                // Plain GET with no parameters or body.
                var lastRequests = await _httpClient.Get<DefaultRequestsOutputDto>(requestPath, ApiType.BookingAPI);
                RequestsAreLoading = false;
                return lastRequests;
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
                // null is this method's failure signal, unlike the list loaders, which fall back
                // to an empty list.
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

        public async Task<List<RequestLoadPropertiesDto>> LoadColleagueBookingAsync_T(DateTime date, string userId)
        {
            var ret = new List<RequestLoadPropertiesDto>();
            RequestsAreLoading = true;

            var requestPath = "Home/findTColleague";
            // The colleague is identified by userId and the day by date; both are posted as given.
            var loadFindColleague = new InputFindColleagueLoadTDto
            {
                Date = date,
                UserId = userId,
            };
            try
            {
                var loadedRequests = await _httpClient.Post<RequestLoadPropertiesDto[]>(requestPath, loadFindColleague, ApiType.BookingAPI);
                RequestsAreLoading = false;
                if (loadedRequests != null)
                {
                    return loadedRequests.ToList();
                }
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (CommunicationException ex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                RequestsAreLoading = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                await MessagePopup.ShowOkMessage("", ex.Message);
                RequestsAreLoading = false;
            }
            catch (Exception ex)
            {
                await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                RequestsAreLoading = false;
            }
            // Reached after any handled exception or a null response, so a failed lookup looks the
            // same as a colleague with no requests.
            return ret;
        }
    }
}
