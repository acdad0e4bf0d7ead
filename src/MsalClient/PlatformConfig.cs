/*
 * A process-wide singleton holding the redirect URI and parent window that MsGraphClientHelper
 * reads.
 */
namespace GarreRex.MsalClient;

public class PlatformConfig
{
    public string RedirectUri { get; set; }
    public object ParentWindow { get; set; }

    private PlatformConfig() { }

    public static PlatformConfig Instance { get; } = new PlatformConfig();

}
