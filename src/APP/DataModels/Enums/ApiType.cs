/*
 * Two API targets; BookingAPI is the default value 0.
 */
namespace GarreRex.APP.DataModels.Enums;

public enum ApiType
{
    BookingAPI,
    NotifyAPI
}
