/*
 * Fetches the signed-in user's info from the Users/getUserInfo endpoint of the booking API. Any
 * exception becomes a null result; when silentAlert is false, an OK popup shows the message under
 * a title chosen by the kind of exception. IsLoading is set at the start and cleared on every
 * return path.
 */
using GarreRex.API.DataModels.Users;
using GarreRex.APP.DataModels.Enums;
using GarreRex.API.Services.Interfaces;
using GarreRex.Exceptions;
using System;
using System.Threading.Tasks;
using GarreRex.Utils;
using GarreRex.Resources;

namespace GarreRex.API.Services
{
    public class UserInfoService : IUserInfoService
    {

        private readonly ExternalHttpClient _externalHttpClient;

        public bool IsLoading { get; private set; } = false;

        public UserInfoService(ExternalHttpClient externalHttpClient)
        {
            _externalHttpClient = externalHttpClient;
        }
        
        /// <summary>
        /// silentAlert defaults to true, so callers get no popup unless they pass false.
        /// </summary>
        public async Task<EmployeeInfoDto?> LoadUserInfoAsync(bool silentAlert = true)
        {
            IsLoading = true;
            try
            {
                var response = await _externalHttpClient.Get<EmployeeInfoDto>("Users/getUserInfo", ApiType.BookingAPI);
                IsLoading = false;
                return response;
            }
            catch (BusinessLayerException ex)
            {
                // The catch blocks run from specific to general and differ only in the popup
                // title; UnauthorizedAccessException gets an empty title.
                if (!silentAlert)
                {
                    await MessagePopup.ShowOkMessage(localization.apiResponseError, ex.Message);
                }
                IsLoading = false;
                return null;
            }
            catch (CommunicationException ex)
            {
                if (!silentAlert)
                {
                    await MessagePopup.ShowOkMessage(localization.CommunicationError, ex.Message);
                }
                IsLoading = false;
                return null;
            }
            catch (UnauthorizedAccessException exec)
            {
                if (!silentAlert)
                {
                    await MessagePopup.ShowOkMessage("", exec.Message);
                }
                IsLoading = false;
                return null;
            }
            catch (Exception ex)
            {
                if (!silentAlert)
                {
                    await MessagePopup.ShowOkMessage(localization.unexpectedError, ex.Message);
                }
                IsLoading = false;
                return null;
            }
        }
    }
}
