// Stand-in for DevExpress.Maui.Editors (not served here): DXCalendar asks through this whether a date
// may be picked.
namespace DevExpress.Maui.Editors;

public class DisableDateEventArgs : EventArgs
{
	public DisableDateEventArgs(DateTime date)
	{
		Date = date;
	}

	public DateTime Date { get; }

	public bool IsDisabled { get; set; }
}
