/*
 * Microsoft Graph service contract: manager id, a user's profile photo stream by email, colleagues
 * around the user, and users by name.
 */
using System.Text.Json;
using Microsoft.Graph;
using GarreRex.API.DataModels.Users;
namespace GarreRex.API.Services.Interfaces;

public interface IMsGraphService
{
    Task<string> GetManagerId();
    Task<System.IO.Stream> GetProfilePhoto(string userEmail);
    Task<List<EmployeeDto>> SearchColleaguesAroundMe();
    Task<List<EmployeeDto>> SearchUsers(string name);
}
