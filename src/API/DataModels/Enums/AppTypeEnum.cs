/*
 * Two application kinds, each tagged with a description equal to its member name.
 */
using System.ComponentModel;

namespace GarreRex.API.DataModels.Enums;

public enum AppTypeEnum
{
    [Description("APP_TYPE_PLANNING")]
    APP_TYPE_PLANNING,
    [Description("APP_TYPE_MOBILE")]
    APP_TYPE_MOBILE
}
