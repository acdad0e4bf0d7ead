/*
 * Template selector with three settable templates for office, remote and parking items; its
 * override returns null for every item.
 */
namespace GarreRex.Inspiration;

public class MultiRecordSelector : DataTemplateSelector
{
    public DataTemplate? OfficeTemplate { get; set; }
    public DataTemplate? RemoteTemplate { get; set; }
    public DataTemplate? ParkingTemplate { get; set; }

    protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
    {
        return null;
    }

}
