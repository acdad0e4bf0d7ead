/*
 * Loads country information for a country id.
 */
using GarreRex.API.DataModels.Remotes;

namespace GarreRex.API.Services.Interfaces;

public interface ICountryConfigurationService
{
    Task<CountryInfoDto> LoadCountryInfo(string countryId);
}
