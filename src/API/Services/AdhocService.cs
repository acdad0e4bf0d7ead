/*
 * Fetches remote work location types from the booking API for the current day and tracks a loading
 * flag while the request runs. A single injected HTTP client posts a date payload; any exception
 * is shown to the user in a popup and turned into a null result, so callers get either the
 * collection or null, never a thrown error.
 */
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Resources;
using GarreRex.Exceptions;
using GarreRex.Utils;

namespace GarreRex.API.Services
{
    public class AdhocService : IAdhocService
    {
        #region Stato

        private readonly ExternalHttpClient _httpClient;

        /// <summary>
        /// Set true when the load starts and reset to false on the success path and in every catch
        /// block.
        /// </summary>
        public bool RequestsAreLoading { get; private set; } = false;
        public bool SendingRequests { get; private set; } = false;

        #endregion

        #region Costruttori

        public AdhocService(ExternalHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        #endregion

        public async Task<RemoteTypeCollectionDto?> LoadRemoteWorkLocations()
        {
            RequestsAreLoading = true;
            string path = "Share/getRemoteWorkLocationsExpr";
            // The posted date is local midnight of the current day plus one second, e.g. 00:00:01.
            InputDateDto RemoteDate = new InputDateDto()
            {
                Date = DateTime.Today.AddSeconds(1)
            };

            try
            {
                var response = await _httpClient.Post<RemoteTypeCollectionDto>(path, RemoteDate,
                    ApiType.BookingAPI);

                RequestsAreLoading = false;
                return response;
            }
            catch (BusinessLayerException ex)
            {
                await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                RequestsAreLoading = false;
                return null;
            }
            catch (CommunicationException bex)
            {
                await MessagePopup.ShowOkMessage(localization.CommunicationError, bex.Message);
                RequestsAreLoading = false;
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                // This popup has an empty title and shows only the exception message.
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
