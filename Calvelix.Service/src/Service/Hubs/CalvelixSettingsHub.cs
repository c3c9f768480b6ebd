/*
 * SignalR hub that exposes kill-switch and local-network settings to connected clients by
 * forwarding each call to the injected IKillSwitch or LocalNetwork service. Each method runs
 * synchronously and then returns either an already-completed task or a value wrapped with
 * Task.FromResult, so nothing is awaited. The hub keeps no state of its own, and all settings
 * state lives in the two injected services.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.Service.Settings;

namespace Calvelix.Service.Hubs;

public class CalvelixSettingsHub : Hub, ServiceContracts.Settings.ISettingsService
{
    /// <summary>
    /// SignalR creates a new hub instance for each call, so any state that must outlast one call
    /// belongs in these injected services.
    /// </summary>
    private readonly IKillSwitch _internetKillSwitchManager;
    private readonly Settings.LocalNetwork _localNetwork;

    public CalvelixSettingsHub(IKillSwitch internetKillSwitchManager, Settings.LocalNetwork localNetwork)
    {
        _internetKillSwitchManager = internetKillSwitchManager;
        _localNetwork = localNetwork;
    }

    public Task SetKillSwitch(bool isEnabled)
    {
        _internetKillSwitchManager.SetKillSwitch(isEnabled);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The protocol number is passed on unchanged, and the hub does not check its range.
    /// </summary>
    public Task EnableInternetKill(int protocol)
    {
        _internetKillSwitchManager.EnableInternetKill(protocol);
        return Task.CompletedTask;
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

    /// <summary>
    /// Both flags go straight to LocalNetwork.DisableLocalNetwork, and the hub reads neither of
    /// them.
    /// </summary>
    public Task DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection)
    {
        _localNetwork.DisableLocalNetwork(isLanVisible, shouldTurnMaliciousNetworkAutoDetection);
        return Task.CompletedTask;
    }

    public Task SetStrictKillSwitch(bool isStrict)
    {
        _internetKillSwitchManager.SetStrictKillSwitch(isStrict);
        return Task.CompletedTask;
    }

    public Task<bool> IsStrictKillSwitchEnabled()
    {
        return Task.FromResult(_internetKillSwitchManager.IsStrictKillSwitchEnabled());
    }

    public Task<int> GetCurrentProtocol()
    {
        return Task.FromResult(_internetKillSwitchManager.GetLastUsedVpnProtocol());
    }

    public Task<bool> IsKillSwitchEnabled()
    {
        return Task.FromResult(_internetKillSwitchManager.IsKillSwitchEnabled());
    }

    public Task<bool> IsInternetKillEnabled()
    {
        return Task.FromResult(_internetKillSwitchManager.IsInternetKillEnabled());
    }
}
