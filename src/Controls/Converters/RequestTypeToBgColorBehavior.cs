using System.Globalization;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.APP.DataModels.Users;

namespace GarreRex.Controls.Converters;

/// <summary>
/// Colours a border's background from its bound item whenever the item changes: with Type
/// "EmployeeName" the employee's name colour (as on avatars), otherwise the request type's colour.
/// </summary>
public class RequestTypeToBgColorBehavior : Behavior<Border>
{
    public string Type { get; set; }

    protected override void OnAttachedTo(Border bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.BindingContextChanged += onBindingContextChanged;
        onBindingContextChanged(bindable, EventArgs.Empty);
    }

    protected override void OnDetachingFrom(Border bindable)
    {
        bindable.BindingContextChanged -= onBindingContextChanged;
        base.OnDetachingFrom(bindable);
    }

    private void onBindingContextChanged(object? sender, EventArgs e)
    {
        var border = (Border)sender!;
        border.BackgroundColor = Type == "EmployeeName"
            ? (border.BindingContext as UserAppInfoItem)?.NameBackgroundColor
            : (Color)new RequestTypeToColorConverter().Convert((border.BindingContext as IRequestItem)?.RequestType, typeof(Color), null, CultureInfo.CurrentCulture);
    }
}
