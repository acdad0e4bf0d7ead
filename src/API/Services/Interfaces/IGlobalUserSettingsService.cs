/*
 * Loads global user settings asynchronously.
 */
using GarreRex.API.DataModels.Settings;

namespace GarreRex.API.Services.Interfaces;

public interface IGlobalUserSettingsService
{
    Task<GlobalSettingOutputDto> LoadGlobalUserSettings();
}
