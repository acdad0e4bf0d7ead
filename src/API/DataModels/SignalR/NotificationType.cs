/*
 * Two notification kinds, web and mobile; WebRelated is the default 0.
 */
namespace GarreRex.API.DataModels.SignalR;

public enum NotificationType
{
    WebRelated,
    MobileRelated
}
