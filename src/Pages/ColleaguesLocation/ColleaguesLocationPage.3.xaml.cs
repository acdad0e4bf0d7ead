#pragma warning disable
namespace GarreRex.Pages.ColleaguesLocation;

public partial class ColleaguesLocationPage : global::GarreRex.Pages.Basic.OrientedContentPage
{
    /// <summary>
    /// Returns a new EmployeeCard on each call, so list items never share one.
    /// </summary>
    static object LoadEmployeeCardTemplate()
    {
        return new global::GarreRex.Controls.EmployeeCard();
    }
}
