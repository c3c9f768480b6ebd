/*
 * Exposes kill switch and local network controls to SignalR clients by passing each hub call on to
 * the injected IKillSwitch or LocalNetwork, with no added logic. The persisted flags, the firewall
 * block and the last used protocol all sit behind those two dependencies, so the hub keeps no
 * state of its own. Where the target call is synchronous, the hub returns an already completed
 * task, so clients can await every hub method.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Settings;
using Calvelix.ServiceContracts.KillSwitch;

namespace Calvelix.Service.Features.KillSwitch.Hubs;

public class KillSwitchHub : Hub, IKillSwitchHub
{
    private readonly IKillSwitch _internetKillSwitchManager;
    private readonly LocalNetwork _localNetwork;

    public KillSwitchHub(IKillSwitch internetKillSwitchManager, LocalNetwork localNetwork)
    {
        _internetKillSwitchManager = internetKillSwitchManager;
        _localNetwork = localNetwork;
    }

    public async Task SetKillSwitch(bool isEnabled)
    {
        await _internetKillSwitchManager.SetKillSwitch(isEnabled);
    }

    /// <summary>
    /// Passes the integer code straight through, unlike the VpnProtocol overload on KillSwitch,
    /// which converts with ToVpnProtocolCode first.
    /// </summary>
    public async Task EnableInternetKill(int protocol)
    {
        await _internetKillSwitchManager.EnableInternetKill(protocol);
    }

    public Task DisableInternetKill()
    {
        _internetKillSwitchManager.DisableInternetKill();
        
        return Task.CompletedTask;
    }
    
    public Task EnableLocalNetwork()
    {
        _localNetwork.EnableLocalNetwork();
        
        return Task.CompletedTask;
    }
    
    public Task DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection)
    {
        _localNetwork.DisableLocalNetwork(isLanVisible, shouldTurnMaliciousNetworkAutoDetection);
        
        return Task.CompletedTask;
    }

    public async Task SetStrictKillSwitch(bool isStrict)
    {
        await _internetKillSwitchManager.SetStrictKillSwitch(isStrict);
    }

    public async Task<bool> IsStrictKillSwitchEnabled()
    {
        var enabled = await _internetKillSwitchManager.IsStrictKillSwitchEnabled();
        
        return enabled;
    }

    /// <summary>
    /// Returns the protocol last saved by EnableInternetKill, read from settings rather than from a
    /// live connection.
    /// </summary>
    public async Task<int> GetCurrentProtocol()
    {
        var protocol = await _internetKillSwitchManager.GetLastUsedVpnProtocol();

        return protocol;
    }

    public async Task<bool> IsKillSwitchEnabled()
    {
        var isEnabled = await _internetKillSwitchManager.IsKillSwitchEnabled();

        return isEnabled;
    }
    
    public Task<bool> IsInternetKillEnabled()
    {
        return Task.FromResult(_internetKillSwitchManager.IsInternetKillEnabled());
    }
}
