/*
 * Logging severity levels, with None first as the default.
 */
namespace GarreRex.API.Services;

public enum LoggingDataType
{
    None,
    Info,
    Warning,
    Error
}
