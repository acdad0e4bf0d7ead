namespace GarreRex.Pages.ColleaguesLocation
{
    using Basic;
    using Controls;
    using DevExpress.Maui.CollectionView;
    using Models;

    /// <summary>
    /// Page for displaying colleagues locations.
    /// </summary>
    public partial class ColleaguesLocationPage : OrientedContentPage
    {

        /// <summary>
        /// Builds the view shown for one colleague in the list.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // A fresh card on every call, so items never share one view.
            return new EmployeeCard();
        }
    }
}
