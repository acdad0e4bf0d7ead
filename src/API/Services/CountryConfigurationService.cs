/*
 * Fetches one country's details from the booking API by id and never passes a request error to the
 * caller. A failure is shown in a popup instead, and the method returns null. RequestsAreLoading
 * is set just before the request and cleared once the result arrives or the error popup has been
 * awaited.
 */
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.Services.Interfaces;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.Services;

public class CountryConfigurationService : ICountryConfigurationService
{
    private readonly ExternalHttpClient _httpClient;

    public bool RequestsAreLoading { get; set; }

    public CountryConfigurationService(ExternalHttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<CountryInfoDto?> LoadCountryInfo(string countryId)
    {
        // A null or empty id returns null at once, without calling the API and without touching
        // RequestsAreLoading.
        if (string.IsNullOrEmpty(countryId))
            return await Task.FromResult<CountryInfoDto?>(null);
 
        RequestsAreLoading = true;
        // The id is appended to the query string exactly as given, with no URL encoding.
        var apiUrl = "Share/getCountryByIdAPI?countryId=" + countryId;
        try
        {
            var countryInfo = await _httpClient.Get<CountryInfoDto>(apiUrl, ApiType.BookingAPI);
            RequestsAreLoading = false;
            return countryInfo;
        }
        catch (BusinessLayerException exception)
        {
            // Each catch shows the error with its own caption, clears the flag and returns null,
            // so the caller only sees null.
            await MessagePopup.ShowOkMessage($"CountryInfo [{localization.apiResponseError}]", exception.Message);
            RequestsAreLoading = false;
            return null;
        }
        catch (CommunicationException ce)
        {
            await MessagePopup.ShowOkMessage($"CountryInfo [{localization.CommunicationError}]", ce.Message);
            RequestsAreLoading = false;
            return null;
        }
        catch (UnauthorizedAccessException uae)
        {
            await MessagePopup.ShowOkMessage("CountryInfo", uae.Message);
            RequestsAreLoading = false;
            return null;
        }
        catch (Exception exception)
        {
            // Catches whatever the narrower handlers above miss, so every request failure ends in
            // a popup and a null result.
            await MessagePopup.ShowOkMessage($"CountryInfo [{localization.unexpectedError}]", exception.Message);
            RequestsAreLoading = false;
            return null;
        }
    }
}
