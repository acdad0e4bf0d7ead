/*
 * Remote workplace locations; the last Description reads LOCATIONS but its member reads LOCATION,
 * so name and description lookups differ for that value.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Enums;

public enum RemoteWorkplaceLocations
{
    [Description("REMOTE_WORKPLACE_LOCATION_HO1")]
    REMOTE_WORKPLACE_LOCATION_HO1,

    [Description("REMOTE_WORKPLACE_LOCATION_HO2")]
    REMOTE_WORKPLACE_LOCATION_HO2,

    [Description("REMOTE_WORKPLACE_LOCATION_HO3")]
    REMOTE_WORKPLACE_LOCATION_HO3,

    [Description("REMOTE_WORKPLACE_LOCATIONS_REMOTE")]
    REMOTE_WORKPLACE_LOCATIONS_REMOTE
}
