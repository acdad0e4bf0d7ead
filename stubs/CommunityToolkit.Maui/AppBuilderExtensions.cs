// Stand-in for CommunityToolkit.Maui (not served here): the builder extension. The controls are
// composed of standard MAUI elements, so there are no handlers to register.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
