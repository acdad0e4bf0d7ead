/*
 * Android application class that builds the MAUI app and binds its required "PCA" configuration
 * section into App.PcaSettings before returning it.
 */
using Android.App;
using Android.Runtime;
using GarreRex.Settings;

namespace GarreRex;

using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Hosting;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override MauiApp CreateMauiApp()
	{
		var app = MauiProgram.CreateMauiApp();
		App.PcaSettings = app.Configuration.GetRequiredSection("PCA").Get<PcaSettings>();
		return app;
	}
}
