/*
 * Holds one base address read from configuration; it carries no logic or defaults.
 */
namespace GarreRex.Settings;

public class WebMapAppSettings
{
    public string BaseUri { get; set; }
}
