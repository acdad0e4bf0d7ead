using GarreRex.Pages.Basic;
namespace GarreRex.Pages.ColleaguesLocation;

public partial class ColleaguesLocationPage : OrientedContentPage
{
    /// <summary>
    /// Builds a new card on every call, already in its selected state.
    /// </summary>
    private object LoadDataTemplate()
    {
        var root2 = new GarreRex.Controls.EmployeeCard() { IsSelected = true };
        return root2;
    }
}
