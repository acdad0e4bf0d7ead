using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Android.Net;

namespace GarreRex.Utils;

/// <summary>
/// Platform Handler Http request android, ios a windows
/// </summary>
public class HttpsClientHandlerService
{
    /// <summary>
    /// Provides the Android native handler for clients that need platform TLS behavior;
    /// ExternalHttpClient does not use it and builds its own HttpClientHandler.
    /// </summary>
    public HttpMessageHandler GetPlatformMessageHandler()
    {
        return new AndroidMessageHandler();

    }
}
