namespace GarreRex.API.DataModels.Users;

/// <summary>
/// The signed-in employee (with roles) and the manager, as Users/getUserInfo returns them.
/// </summary>
public class EmployeeInfoDto
{
    public EmployeeDto User { get; set; }
    public EmployeeDto Manager { get; set; }
}
