// Stand-in for DevExpress.Maui.Editors (not served here): DXCalendar, a month view as standard Labels:
// the month with the days of it that may be picked ("March 2025: 10-31"), then the selected date. DisableDate is raised for every day
// of the month shown (and again for a date being picked); Pick(date) refuses a disabled date.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Editors;

public class DXCalendar : ContentView
{
	public static readonly BindableProperty SelectedDateProperty =
		BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(DXCalendar), null, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((DXCalendar)b).Show());

	readonly Label _month = new();
	readonly Label _selected = new();

	public DXCalendar()
	{
		Content = new VerticalStackLayout { Children = { _month, _selected } };
	}

	public event EventHandler<DisableDateEventArgs>? DisableDate;

	public DateTime? SelectedDate
	{
		get => (DateTime?)GetValue(SelectedDateProperty);
		set => SetValue(SelectedDateProperty, value);
	}

	/// <summary>Selects <paramref name="date"/>; false when DisableDate disables it or the calendar is disabled.</summary>
	public bool Pick(DateTime date)
	{
		if (!IsEnabled || IsDisabled(date.Date))
			return false;
		SelectedDate = date.Date;
		return true;
	}

	protected override void OnParentSet()
	{
		base.OnParentSet();
		Show();
	}

	bool IsDisabled(DateTime date)
	{
		var args = new DisableDateEventArgs(date);
		DisableDate?.Invoke(this, args);
		return args.IsDisabled;
	}

	void Show()
	{
		var first = new DateTime((SelectedDate ?? DateTime.Today).Year, (SelectedDate ?? DateTime.Today).Month, 1);
		var enabled = Enumerable.Range(0, DateTime.DaysInMonth(first.Year, first.Month))
			.Where(d => !IsDisabled(first.AddDays(d))).Select(d => d + 1).ToList();
		_month.Text = $"{first.ToString("MMMM yyyy", CultureInfo.CurrentCulture)}: {(enabled.Count == 0 ? "-" : string.Join(", ", Ranges(enabled)))}";
		_selected.Text = SelectedDate?.ToString("d", CultureInfo.CurrentCulture) ?? "-";
	}

	static IEnumerable<string> Ranges(List<int> days)
	{
		for (var i = 0; i < days.Count;)
		{
			var j = i;
			while (j + 1 < days.Count && days[j + 1] == days[j] + 1)
				j++;
			yield return i == j ? $"{days[i]}" : $"{days[i]}-{days[j]}";
			i = j + 1;
		}
	}
}
