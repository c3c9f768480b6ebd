using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionErrorOccured
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required int ErrorCode { get; init; }
    public required string ErrorMessage { get; init; }
    public required Location Location { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
