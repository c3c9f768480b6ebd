/*
 * Internal event describing a VPN state transition, holding the new and previous state alongside
 * the connection's protocol, location, reason, change intent and whether it was manual.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionStateChanged : IEvent
{
    public required Guid ConnectionId { get; init; }
    public required VpnState NewState { get; init; }
    public required VpnState PreviousState { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    /// <summary>
    /// ChangedWithIntent and ConnectionChangeIntent are separate required members, so both must be
    /// supplied whenever the event is created.
    /// </summary>
    public required bool ChangedWithIntent { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
    public required bool IsManualConnection { get; init; }
}
