// Stand-in for DevExpress.Maui.Scheduler (not served here): MauiProgram calls Initializer.Init(); the app
// shows no scheduler, so there is nothing to prepare.
namespace DevExpress.Maui.Scheduler;

public static class Initializer
{
	public static void Init()
	{
	}
}
