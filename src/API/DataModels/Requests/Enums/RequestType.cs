/*
 * Request kinds with explicit values; None, 0, is the default.
 */
namespace GarreRex.API.DataModels.Requests.Enums;

public enum RequestType
{
    None = 0,
    Office = 1,
    Remote = 2,
    Parking = 3,
    ParkingVisitor = 4,
    BeforeBooking = 5
}
