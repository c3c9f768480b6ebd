using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Managers;
using Calvelix.Service.Features.VpnConnection.Providers;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The transferred-data counters are reset when a connection reaches Connected and not on other
/// states.
/// </summary>
public sealed class TransferredDataResetManagerTests
{
    [Fact]
    public async Task ResetsTheCountersOnConnected_NotOnDisconnected()
    {
        var provider = Substitute.For<ITransferredDataProvider>();
        var manager = new TransferredDataResetManager(provider, new RecordingEvents());

        await manager.HandleAsync(StateChanged(VpnState.Connected), CancellationToken.None);
        await provider.Received(1).ResetData();

        // Cleared so the next check sees only the call made for Disconnected.
        provider.ClearReceivedCalls();
        await manager.HandleAsync(StateChanged(VpnState.Disconnected), CancellationToken.None);
        await provider.DidNotReceive().ResetData();
    }

    /// <summary>
    /// Every field but NewState is fixed, so the state alone decides whether a reset happens.
    /// </summary>
    private static VpnConnectionStateChanged StateChanged(VpnState state) => new()
    {
        ConnectionId = Guid.NewGuid(),
        NewState = state,
        PreviousState = VpnState.Connecting,
        Protocol = VpnProtocol.WireGuard,
        Location = new Location(),
        ChangedWithIntent = true,
        ConnectionReason = ConnectionReason.Regular,
        ConnectionChangeIntent = default,
        IsManualConnection = false,
    };
}
