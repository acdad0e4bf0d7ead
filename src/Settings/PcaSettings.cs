/*
 * Settings container with settable properties only; nothing here validates them or supplies
 * defaults.
 */
namespace GarreRex.Settings;

public   class PcaSettings
{
    public string Authority { get; set; }
    public string ClientId { get; set; }
    public string TenantId { get; set; }
    public string[] Scopes { get; set; }
    public string ClientSecret { get; set; }
}
