/*
 * Carries the location and the reconnect flag for a connected notification.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.VPN.Connection.Models;

public record ConnectedNotificationModel
{
    public required Location Location { get; init; }

    public required bool IsAfterReconnecting { get; init; }
}
