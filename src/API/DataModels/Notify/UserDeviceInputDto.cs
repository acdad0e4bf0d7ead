namespace GarreRex.API.DataModels.Notify;

/// <summary>
/// Registers a device's push notification token with the notify API.
/// </summary>
public class UserDeviceInputDto
{
    /// <summary>
    /// The device's Firebase messaging token.
    /// </summary>
    public string DeviceToken { get; set; }

    /// <summary>
    /// The kind of application the token belongs to, e.g. "APP_TYPE_MOBILE".
    /// </summary>
    public string AppType { get; set; }
}
