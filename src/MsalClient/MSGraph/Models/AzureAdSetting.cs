/*
 * Holds Azure AD app registration values, which MsGraphClientHelper fills from App.PcaSettings and
 * PlatformConfig.
 */
namespace GarreRex.MsalClient.MSGraph.Models;
public class AzureAdSetting
{
    public string ClientSecret { get; set; }
    public string Authority { get; set; }
    public string Instance { get; set; }
    public string TenantId { get; set; }
    public string ClientId { get; set; }
    public string RedirectUri { get; set; }
}
