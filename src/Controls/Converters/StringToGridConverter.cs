using System.Globalization;

namespace GarreRex.Controls.Converters;

/// <summary>
/// Columns for a colleague row, used as {converters:StringToGridConverter}: the initials column
/// fits its content and the name fills the rest; without a name the initials take the whole row.
/// Each call makes new definitions, since a grid cannot share them.
/// </summary>
[AcceptEmptyServiceProvider]
public class StringToGridConverter : IValueConverter, IMarkupExtension<StringToGridConverter>
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        string.IsNullOrEmpty(value as string)
            ? new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))
            : new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star));

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    public StringToGridConverter ProvideValue(IServiceProvider serviceProvider) => this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
}
