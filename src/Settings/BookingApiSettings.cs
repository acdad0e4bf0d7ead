/*
 * Holds one API base address that ExternalHttpClient reads from configuration.
 */
namespace GarreRex.Settings;

public class BookingApiSettings
{
    public string BaseUri { get; set; }
}
