using System;

namespace GarreRex.Controls;

public partial class LoadingHomeView : ContentView
{
	private string _today = "today";
	private string _tomorrow = "yesterday";

	public LoadingHomeView()
	{
		InitializeComponent();
	}

	public string Today
	{
		get => _today;
		set
		{
			_today = value;
			OnPropertyChanged(nameof(Today));
		}
	}

	public string Tomorrow
	{
		get => _tomorrow;
		set
		{
			_tomorrow = value;
			OnPropertyChanged(nameof(Tomorrow));
		}
	}

	/// <summary>
	/// Dates are set on Loaded, so the headers show the initial strings until then.
	/// </summary>
	private void loadHomeObj_Loaded(object sender, EventArgs e)
	{
		Today = DateTime.Today.ToString("ddd d.MMMM yyyy");

		// The day after today goes into Tomorrow, the property the second header binds to.
		Tomorrow = DateTime.Today.AddDays(1).ToString("ddd d.MMMM yyyy");
	}
}
