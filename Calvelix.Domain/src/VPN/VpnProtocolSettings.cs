/*
 * Decides whether a newly chosen VPN protocol can simply be saved or needs a reconnect, and
 * performs that choice. Cached protocols come from bus messages: the connected one from
 * VpnStateChanged, the saved one from VpnProtocolChanged. When restricted mode reports all default
 * VPN ports blocked, the saved protocol is switched to OpenVpnTcp unless the default-protocol
 * experiment is in its B variant. Callers get a result from CanSave and pass it back to ForceSave.
 */
using Caliburn.Micro;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;

namespace Calvelix.Domain.VPN;

public class VpnProtocolSettings :
    IHandle<VpnStateChanged>,
    IHandle<RestrictedModeStateChanged>,
    IHandle<VpnProtocolChanged>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IExperimentStorage _experimentStorage;

    /// <summary>
    /// Updated only in non-disconnected states, so after a disconnect it still holds the protocol
    /// last used.
    /// </summary>
    private VpnProtocol _currentlyConnectedProtocol;
    /// <summary>
    /// Holds the enum default until the first VpnProtocolChanged message arrives.
    /// </summary>
    private VpnProtocol _currentlySavedProtocol;
    /// <summary>
    /// Serializes only the restricted-mode handler; the other handlers and the save methods do not
    /// take it.
    /// </summary>
    private readonly AsyncLock _lock = new AsyncLock();

    public VpnProtocolSettings(ISettingsStorage settingsStorage, IVpnConnectionManager vpnConnectionManager,
        IExperimentStorage experimentStorage)
    {
        _settingsStorage = settingsStorage;
        _vpnConnectionManager = vpnConnectionManager;
        _experimentStorage = experimentStorage;
    }

    public VpnState GetCurrentState => _vpnConnectionManager.VpnState;

    public async Task HandleAsync(RestrictedModeStateChanged message, CancellationToken cancellationToken)
    {
        using (await _lock.LockAsync())
        {
            // A missing experiment counts as not B, so the fallback below still runs.
            if ((await _experimentStorage.GetExperiment(ExperimentNames.FeatureDefaultProtocol))?.IsBVariant() ?? false)
            {
                return;
            }

            // Skips the write when OpenVpnTcp is already saved, which also avoids saving it again
            // for repeated messages.
            if (message.State.AreAllDefaultVpnPortsBlocked && _currentlySavedProtocol != VpnProtocol.OpenVpnTcp)
            {
                await _settingsStorage.SaveVpnProtocol(VpnProtocol.OpenVpnTcp);
            }
        }
    }

    public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
    {
        _currentlySavedProtocol = message.Protocol;
        return Task.CompletedTask;
    }
    
    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State.IsNotDisconnectedOrDisconnecting())
        {
            _currentlyConnectedProtocol = message.CurrentProtocol;
        }

        return Task.CompletedTask;
    }

    public CanSaveVpnProtocolResult CanSave(VpnProtocol vpnProtocol)
    {
        // Example: connected or paused with WireGuard, asking for OpenVpnTcp gives
        // NeedToReconnect; asking for WireGuard, or being disconnected, gives CanSave.
        var requiresReconnect = NeedToReconnect(vpnProtocol);

        return requiresReconnect
            ? CanSaveVpnProtocolResult.NeedToReconnect
            : CanSaveVpnProtocolResult.CanSave;
    }

    public async Task ForceSave(VpnProtocol vpnProtocol, CanSaveVpnProtocolResult canEnable)
    {
        switch (canEnable)
        {
            case CanSaveVpnProtocolResult.CanSave:
                await _settingsStorage.SaveVpnProtocol(vpnProtocol);
                break;
            case CanSaveVpnProtocolResult.NeedToReconnect:
                await ReconnectAndSaveProtocol(vpnProtocol);
                break;
            default:
                // Any value other than the two known results is rejected.
                throw new ArgumentOutOfRangeException(nameof(canEnable), canEnable, null);
        }
    }

    /// <summary>
    /// Reconnects to the most recent location as a regular configuration change, without saving
    /// anything.
    /// </summary>
    public async Task Reconnect()
    {
        await _vpnConnectionManager.Connect(_vpnConnectionManager.MostRecentLocation,
            VpnEvents.ConnectionChangeIntent.ConfigurationChange, ConnectionReason.Regular);
    }


    private bool NeedToReconnect(VpnProtocol vpnProtocol)
    {
        // A paused VPN counts as still connected, so a protocol change while paused also requires
        // a reconnect.
        var notDisconnected = _vpnConnectionManager.VpnState.IsNotDisconnectedOrDisconnecting() 
                   || _vpnConnectionManager.PauseVpnState == PauseStates.Paused;
        var isProtocolChanged = _currentlyConnectedProtocol != vpnProtocol;

        return notDisconnected && isProtocolChanged;
    }

    private async Task ReconnectAndSaveProtocol(VpnProtocol protocol)
    {
        // Saves the protocol before reconnecting to the recent location with the protocol-change
        // reason.
        await _settingsStorage.SaveVpnProtocol(protocol);
        await _vpnConnectionManager.ConnectToRecentLocation(VpnEvents.ConnectionChangeIntent.ReconnectAfterProtocolChange,
            ConnectionReason.ProtocolChange);
    }
}
