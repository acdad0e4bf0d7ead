// Stand-in for Xamarin.Android.Net (Mono.Android): the platform HTTP handler.
namespace Xamarin.Android.Net;

public class AndroidMessageHandler : HttpClientHandler
{
}
