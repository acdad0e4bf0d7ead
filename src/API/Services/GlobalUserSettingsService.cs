/*
 * Loads the user's global settings from the booking API, turning any failure into a popup and a
 * null result.
 */
using System.Net.Http.Headers;
using GarreRex.API.DataModels.Settings;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services;

public class GlobalUserSettingsService : IGlobalUserSettingsService
{
    private readonly ExternalHttpClient _httpClient;

    public GlobalUserSettingsService(ExternalHttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<GlobalSettingOutputDto?> LoadGlobalUserSettings()
    {
        try
        {
             // A null result from this method means the request failed and the user has already
             // seen why in a popup.
             return await _httpClient.Get<GlobalSettingOutputDto>("Settings/getGlobalUserSettings", ApiType.BookingAPI);
        }
        catch (BusinessLayerException exception)
        {
            await MessagePopup.ShowOkMessage($"{localization.apiResponseError}",
                exception.Message);
            return null;
        }
        catch (CommunicationException communicationException)
        {
            await MessagePopup.ShowOkMessage($"{localization.CommunicationError}",
                communicationException.Message);
            return null;
        }
        catch (UnauthorizedAccessException accessException)
        {
            // Unauthorized errors are shown with an empty caption and only the exception message.
            await MessagePopup.ShowOkMessage("", accessException.Message);
            return null;
        }
        catch (Exception exception)
        {
            // Any other exception is shown under the generic unexpected-error caption, so no error
            // escapes to the caller.
            await MessagePopup.ShowOkMessage($"{localization.unexpectedError}",
                exception.Message);
            return null;
        }
    }
}
