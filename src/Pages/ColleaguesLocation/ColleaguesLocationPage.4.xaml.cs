using Microsoft.Maui.Controls;
using GarreRex.Controls;
using GarreRex.Pages.Basic;

namespace GarreRex.Pages.ColleaguesLocation;

public partial class ColleaguesLocationPage : OrientedContentPage
{
    private static DataTemplate CreateSelectedEmployeeCardTemplate()
    {
        // The factory runs once per shown item, so each gets its own selected card.
        return new DataTemplate(() => new EmployeeCard
        {IsSelected = true}
        );
    }
}
