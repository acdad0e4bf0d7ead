// Stand-in for CommunityToolkit.Maui (not served here). The app imports CommunityToolkit.Maui.Alerts
// but uses nothing from it; a using directive needs the namespace to hold a type.
namespace CommunityToolkit.Maui.Alerts;

public static class Toast
{
}
