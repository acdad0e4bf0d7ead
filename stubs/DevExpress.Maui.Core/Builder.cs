// Stand-in for DevExpress.Maui (not served here): the MauiAppBuilder extensions MauiProgram chains.
// The stand-in controls are composed of standard MAUI elements, so there are no handlers to register.
using Microsoft.Maui.Hosting;

namespace DevExpress.Maui;

public static class MauiAppBuilderExtensions
{
	public static MauiAppBuilder UseDevExpress(this MauiAppBuilder builder) => builder;

	public static MauiAppBuilder UseDevExpressCollectionView(this MauiAppBuilder builder) => builder;

	public static MauiAppBuilder UseDevExpressControls(this MauiAppBuilder builder) => builder;

	public static MauiAppBuilder UseDevExpressEditors(this MauiAppBuilder builder) => builder;

	public static MauiAppBuilder UseDevExpressScheduler(this MauiAppBuilder builder) => builder;
}
