namespace GarreRex.API.DataModels.Users;

/// <summary>
/// An employee as the booking API (Users/getUserInfo) and the Graph search give it.
/// </summary>
public class EmployeeDto
{
    public string UserId { get; set; }
    public string DisplayName { get; set; }
    public string Mail { get; set; }
    public string JobTitle { get; set; }
    public string Department { get; set; }
    public string OfficeLocation { get; set; }
    public SimpleUserRoleDo[] Roles { get; set; }

    /// <summary>
    /// The display name, or the mail when there is no display name.
    /// </summary>
    public string FriendlyName => string.IsNullOrEmpty(DisplayName) ? Mail : DisplayName;

    public bool HasDepartment => !string.IsNullOrEmpty(Department);

    public bool HasOfficeLocation => !string.IsNullOrEmpty(OfficeLocation);
}
