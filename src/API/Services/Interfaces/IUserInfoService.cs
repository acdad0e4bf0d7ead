/*
 * User info loader with a loading flag; silentAlert defaults to true.
 */
using GarreRex.API.DataModels.Users;

namespace GarreRex.API.Services.Interfaces;

public interface IUserInfoService
{
    bool IsLoading { get; }
    Task<EmployeeInfoDto> LoadUserInfoAsync(bool silentAlert = true);
}
