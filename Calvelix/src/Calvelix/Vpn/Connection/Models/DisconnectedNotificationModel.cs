/*
 * Carries the location to show in a disconnected notification.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.VPN.Connection.Models;

public record DisconnectedNotificationModel
{
    public required Location Location { get; init; }
}
