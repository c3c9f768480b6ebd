using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionStateChanged
{
    public required Guid ConnectionId { get; init; }
    public required VpnState NewState { get; init; }
    public required VpnState PreviousState { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required bool ChangedWithIntent { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
    public required bool IsManualConnection { get; init; }
}
