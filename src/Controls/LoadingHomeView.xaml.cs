using System;

namespace GarreRex.Controls;

public partial class LoadingHomeView : ContentView
{
	private string _today = "today";
	private string _yesterday = "yesterday";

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

	public string Yesterday
	{
		get => _yesterday;
		set
		{
			_yesterday = value;
			OnPropertyChanged(nameof(Yesterday));
		}
	}

	/// <summary>
	/// Dates are set on Loaded, so the headers show the initial strings until then.
	/// </summary>
	private void loadHomeObj_Loaded(object sender, EventArgs e)
	{
		Today = DateTime.Today.ToString("ddd d.MMMM yyyy");

		// The day after today goes into Yesterday, the property the second header binds to.
		Yesterday = DateTime.Today.AddDays(1).ToString("ddd d.MMMM yyyy");
	}
}
