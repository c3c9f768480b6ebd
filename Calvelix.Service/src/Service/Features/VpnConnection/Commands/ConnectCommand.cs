/*
 * MediatR request with no response value that carries everything needed to start a connection,
 * including DNS hosts, restricted mode and subscription state. Every property is required, so an
 * initializer must set each one.
 */
using MediatR;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record ConnectCommand : IRequest
{
    public required Guid ConnectionId { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required string[] DnsHosts { get; init; }
    public required RestrictedModeState RestrictedModeState { get; init; }
    public required SubscriptionState SubscriptionState { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
