/*
 * Wraps Microsoft Graph calls for the signed-in user: the manager's id, a user's small profile
 * photo, the people related to the user, and a user search by name prefix. Each public method
 * first calls SetUpClientAsync, which fetches a client from the helper and stores it in
 * _graphServiceClient in place of the previous one. Both search methods map Graph results to
 * EmployeeDto in the same way and return an empty list rather than null when nothing comes back.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using GarreRex.API.DataModels.Users;
using GarreRex.API.Services.Interfaces;
using GarreRex.MsalClient.MSGraph.Interfaces;

namespace GarreRex.API.Services;

public class MsGraphService : IMsGraphService
{
    private readonly IMsGraphClientHelper _msGraphClientHelper;
    /// <summary>
    /// Null until the first public method runs SetUpClientAsync.
    /// </summary>
    private GraphServiceClient _graphServiceClient;

    public MsGraphService(IMsGraphClientHelper msGraphClientHelper)
    {
        _msGraphClientHelper = msGraphClientHelper;
    }
    
    private async Task SetUpClientAsync()
    { 
       _graphServiceClient = await _msGraphClientHelper.GetGraphServiceClientAsync();
    }

    public async  Task<string?> GetManagerId()
    {
        await SetUpClientAsync();
        var manager = await _graphServiceClient.Me.Manager.GetAsync();
        // Gives null when the response carries no manager object.
        return manager?.Id;
    }

    public async Task<Stream?> GetProfilePhoto(string userEmail)
    {
        // An empty string is rejected with the same ArgumentNullException as null.
        if (string.IsNullOrEmpty(userEmail)){
            throw new ArgumentNullException(nameof(userEmail));}
        await SetUpClientAsync();
        try
        {
            // Asks for the 48x48 size from the photo collection of the user addressed by the given
            // email.
            var photo = _graphServiceClient.Users[userEmail].Photos["48x48"];
            return await photo.Content.GetAsync();
        }
        catch (ODataError ex)
        {
            // Errors reported by Graph reach the caller as FileNotFoundException carrying Graph's
            // message; any other failure gives null.
            throw new FileNotFoundException(ex.Message);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<EmployeeDto>?> SearchColleaguesAroundMe()
    {
        await SetUpClientAsync();
        var people = await _graphServiceClient.Me.People.GetAsync();

        var usersList = new List<EmployeeDto>();

        // return an empty list if result set is empty otherwise return result set
        if (people?.Value?.Count > 0)
        {
            // Mail is filled from UserPrincipalName, not from a mail field.
            usersList = people.Value.Select(u => new EmployeeDto()
            {
                UserId = u.Id,
                DisplayName = u.DisplayName,
                Mail = u.UserPrincipalName,
                JobTitle = u.JobTitle,
                Department = u.Department,
                OfficeLocation = u.OfficeLocation
            }).ToList();
        }

        return usersList;
    }

    public async Task<List<EmployeeDto>?> SearchUsers(string name)
    {
        await SetUpClientAsync();
        // Doubling single quotes keeps the value inside the OData string literal, so O'Neil
        // becomes O''Neil. A null name interpolates as nothing, which gives
        // startswith(displayName, '').
        var escapedName = name?.Replace("'", "''");
        var usersResult = await _graphServiceClient.Users.GetAsync(requestConfiguration =>
        {
            // Return no more than 50 results.
            requestConfiguration.QueryParameters.Top = 50;

            // Filter for displayName, mail, or surName starting with the value of the first parameter.
            requestConfiguration.QueryParameters.Filter = $"startswith(displayName, '{escapedName}') or startswith(mail, '{escapedName}') or startswith(surname, '{escapedName}')";

        });

        var usersList = new List<EmployeeDto>();

        // return an empty list if result set is empty otherwise return result set
        if (usersResult?.Value?.Count > 0)
        {
            usersList = usersResult.Value.Select(u => new EmployeeDto()
            {
                UserId = u.Id,
                DisplayName = u.DisplayName,
                Mail = u.UserPrincipalName,
                JobTitle = u.JobTitle,
                Department = u.Department,
                OfficeLocation = u.OfficeLocation
            }).ToList();
        }

        return usersList;
    }
}
