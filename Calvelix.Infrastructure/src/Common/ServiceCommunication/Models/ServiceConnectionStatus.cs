/*
 * Three connection states; Disconnected is zero, so it is the enum's default value.
 */
namespace Calvelix.Infrastructure.Common.ServiceCommunication.Models;

public enum ServiceConnectionStatus
{
    Disconnected = 0,
    Connected = 1,
    Reconnecting = 2
}
