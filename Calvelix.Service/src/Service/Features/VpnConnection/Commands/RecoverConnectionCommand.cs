/*
 * A MediatR command with the same eight fields as a connect command; the command handler copies
 * each into a VpnConnectRequest and passes it to the connector's RecoverConnection instead of
 * Connect.
 */
using MediatR;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record RecoverConnectionCommand : IRequest
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required string[] DnsHosts { get; init; }
    public required RestrictedModeState RestrictedModeState { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required SubscriptionState SubscriptionState { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
