/*
 * Maps an approval status to a fixed background color. The three rejected statuses share one
 * color, and waiting and new share another. Approved has its own color, and any other value falls
 * back to gray.
 */
using System.Globalization;
using GarreRex.API.DataModels.Requests;

namespace GarreRex.Controls.Converters;

internal class ApproveBackColorConverter : IValueConverter
{
    /// <summary>
    /// A null value throws ArgumentNullException before the cast, and a value of an unrelated type
    /// fails the unboxing cast.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        (ApprovalStatusType)(value ?? throw new ArgumentNullException(nameof(value))) switch
        {
            ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED_VP => Color.FromArgb("#d43f3a"),
            ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED_OP => Color.FromArgb("#d43f3a"),
            ApprovalStatusType.APPROVAL_STATUS_TYPE_REJECTED => Color.FromArgb("#d43f3a"),
            ApprovalStatusType.APPROVAL_STATUS_TYPE_APPROVED => Color.FromArgb("#75c756"),
            ApprovalStatusType.APPROVAL_STATUS_TYPE_WAITING => Color.FromRgb(174, 164, 0),
            ApprovalStatusType.APPROVAL_STATUS_TYPE_NEW => Color.FromRgb(174, 164, 0),
            _ => Colors.Gray,
        };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
