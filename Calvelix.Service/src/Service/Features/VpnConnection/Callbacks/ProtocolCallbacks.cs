/*
 * Groups the three callbacks a VPN protocol reports through: errors, percentage progress and state
 * changes, all required at initialization.
 */
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Callbacks;

public record ProtocolCallbacks
{
    public required ProtocolCallback<VpnProtocolErrorOccured> ErrorOccuredCallback { get; init; }
    public required ProtocolCallback<int> PercentageChangedCallback { get; init; }
    public required ProtocolCallback<VpnStateChanged> StateChangedCallback { get; init; }

    /// <summary>
    /// A shared instance whose callbacks each return an already completed task, for callers that
    /// need no notifications.
    /// </summary>
    public static ProtocolCallbacks Empty { get; } = new ProtocolCallbacks
    {
        ErrorOccuredCallback = _ => Task.CompletedTask,
        PercentageChangedCallback = _ => Task.CompletedTask,
        StateChangedCallback = _ => Task.CompletedTask,
    };
}
