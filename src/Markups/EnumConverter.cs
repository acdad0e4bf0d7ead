using System.Globalization;
using GarreRex.API.DataModels.Requests;
using GarreRex.Utils;

namespace GarreRex.Markups;

/// <summary>
/// A converter for enum values, named by ConverterType, e.g.
/// {markup:EnumConverter ConverterType=ApprovalStatusConverter}: an approval status becomes an
/// icon glyph of the DevExpress icon font (approved Select, waiting or new Clock, the rest Bin).
/// </summary>
[AcceptEmptyServiceProvider]
public class EnumConverter : IMarkupExtension<IValueConverter>, IValueConverter
{
    public string ConverterType { get; set; }

    public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        ConverterType == "ApprovalStatusConverter" && value is ApprovalStatusType status
            ? status switch
            {
                ApprovalStatusType.APPROVAL_STATUS_TYPE_APPROVED => DXIcons.Select.ToString(),
                ApprovalStatusType.APPROVAL_STATUS_TYPE_WAITING or ApprovalStatusType.APPROVAL_STATUS_TYPE_NEW => DXIcons.Clock.ToString(),
                _ => DXIcons.Bin.ToString(),
            }
            : value?.ToString();

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
