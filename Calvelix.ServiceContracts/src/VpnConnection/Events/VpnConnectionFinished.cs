using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionFinished
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol RequestedProtocol { get; init; }
    public required TimeSpan ConnectionDuration { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
