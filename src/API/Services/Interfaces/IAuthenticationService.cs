/*
 * Authentication contract with user name, login flag, login and logout.
 */
namespace GarreRex.API.Services.Interfaces;

public interface IAuthenticationService
{
    string UserName { get; set; }
    bool IsLoggedIn { get; set; }
    Task Login();

    Task Logout();
}
