/*
 * Registers this device for push notifications. When the Firebase extension reports registration,
 * Start fetches the cloud messaging token and posts it to the notify API, and a successful post
 * marks the service active. Save errors are shown in a popup unless _silentError is set. Start
 * sets that flag after its first registration attempt, so errors from later calls to Start are not
 * shown.
 */
using GarreRex.API.DataModels.Common;
using GarreRex.API.DataModels.Notify;
using GarreRex.APP.DataModels.Enums;
using GarreRex.Exceptions;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;
using Plugin.Firebase.CloudMessaging;

namespace GarreRex.API.Services;

public class FirebaseService
{
    private readonly ExternalHttpClient _httpClient;
    private readonly LoggingRepository _loggRepo;

    public FirebaseService(ExternalHttpClient httpClient, LoggingRepository loggRepo)
    {
        _httpClient = httpClient;
        _loggRepo = loggRepo;
    }
    
    private bool _silentError { get; set; }
    public bool IsActive { get; set; }
    private string? Token { get;  set; }

    public async Task Start()
    {
        _loggRepo.LogInfo( nameof(FirebaseService) + "." + nameof(Start) + "() called");
    
        if (FirebaseExtetion.FireBaseRegistred)
        {
            await GetFirebaseToken();
            // The save is skipped only when the token is exactly an empty string.
            if (Token != string.Empty)
                await SaveUserDevice();
            // Set after the first attempt whatever its outcome, which silences the save error
            // popups from then on.
            _silentError = true;
        }
        else
            _loggRepo.LogInfo("Firebase wasn't registered by extension", LoggingDataType.Warning);
            
        _loggRepo.LogInfo("Exiting " + nameof(FirebaseService) + "." + nameof(Start) + "()");
    }

    private async Task GetFirebaseToken()
    {
        // Validity is checked before the token is read; an exception from either call is not
        // caught here and leaves Start.
        await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
        Token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
        if (Token != String.Empty)
            _loggRepo.LogInfo("Firebase token gained successfully");
        else
            _loggRepo.LogInfo("Getting Firebase token failed", LoggingDataType.Error);
    }

    private async Task SaveUserDevice()
    {
        // The device is registered under a fixed mobile app type together with the current token.
        var request = new UserDeviceInputDto()
        {
            DeviceToken = Token,
            AppType = "APP_TYPE_MOBILE"
        };
        try
        {
             await _httpClient.Post<ResultInfoDto>("UserDevice/saveUserDevice", request,
                 ApiType.NotifyAPI);
             _loggRepo.LogInfo("Firebase device token registered to notify API.");
             // IsActive is set only after a successful post, and nothing in this class resets it.
             IsActive = true;
        }
        catch (BusinessLayerException exception)
        {
            // Each catch returns without a popup once _silentError is set; before that, the error
            // is shown with a caption matching its type.
            if (_silentError) return;
            await MessagePopup.ShowOkMessage($"{localization.apiResponseError}",
                exception.Message);
        }
        catch (CommunicationException communicationException)
        {
            if (_silentError) return;
            await MessagePopup.ShowOkMessage($"{localization.CommunicationError}",
                communicationException.Message);
        }
        catch (UnauthorizedAccessException accessException)
        {
            if (_silentError) return;
            await MessagePopup.ShowOkMessage("",
                accessException.Message);
        }
        catch (Exception exception)
        {
            if (_silentError) return;
            await MessagePopup.ShowOkMessage($"{localization.unexpectedError}",
                exception.Message);
        }
    }
}
