/*
 * Implements the kill switch by combining flags persisted in the kill switch repository with the
 * firewall's internet block. The enabled and strict flags are only stored here and read back. The
 * actual blocking happens in EnableInternetKill, which asks the firewall to cut traffic except for
 * the configured apps and, when IP split tunneling is on, the bypassed IPs, and then records the
 * protocol. Lifting the block goes through EnableInternet, which checks the firewall state first.
 */
using Calvelix.Service.Features.KillSwitch.Mappers;
using Calvelix.Service.Firewall;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using KillSwitchSettings = Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch.KillSwitchSettings;

namespace Calvelix.Service.Features.KillSwitch;

public sealed class KillSwitch : IKillSwitch
{
    private static IKillSwitchRepository _killSwitchRepository;

    private readonly IFirewallManager _firewall;
    private readonly ISettingsRepository _settingsRepository;
    /// <summary>
    /// Apps that stay allowed through the block; a null constructor argument becomes an empty
    /// array, so DisableInternet can call ToList without a null check.
    /// </summary>
    private readonly string[] _appsToExcept;

    public KillSwitch(IFirewallManager firewall, ISettingsRepository settingsRepository, IKillSwitchRepository killSwitchRepository, string[] appsToExcept)
    {
        _firewall = firewall;
        _settingsRepository = settingsRepository;
        _killSwitchRepository = killSwitchRepository;
        _appsToExcept = appsToExcept ?? Array.Empty<string>();
    }

    public async Task SetKillSwitch(bool isEnabled)
    {
        // An active block is lifted whenever this setting changes, whether it is being turned on
        // or off, and only then is the new flag saved.
        if (IsInternetKillEnabled())
        {
            DisableInternetKill();
        }

        await _killSwitchRepository.UpdateKillSwitchSettings(a => a with { IsKillSwitchEnabled = isEnabled });
    }

    public void DisableInternetKill() => EnableInternet();

    public async Task<bool> IsKillSwitchEnabled()
    {
        KillSwitchSettings killSwitchSettings = await _killSwitchRepository.GetKillSwitchSettings();

        return killSwitchSettings.IsKillSwitchEnabled;
    }

    public bool IsInternetKillEnabled()
    {
        return _firewall.IsInternetDisabled();
    }

    public async Task<bool> IsStrictKillSwitchEnabled()
    {
        KillSwitchSettings killSwitchSettings = await _killSwitchRepository.GetKillSwitchSettings();

        return killSwitchSettings.IsStrictKillSwitchEnabled;
    }

    public async Task SetStrictKillSwitch(bool isStrict)
    {
        await _killSwitchRepository.UpdateKillSwitchSettings(a => a with { IsStrictKillSwitchEnabled = isStrict });
    }

    public async Task EnableInternetKill(VpnProtocol protocol)
    {
        await EnableInternetKill(protocol.ToVpnProtocolCode());
    }

    public async Task EnableInternetKill(int protocol)
    {
        // The firewall is changed first, so if DisableInternet throws, the protocol is not saved.
        await DisableInternet(protocol);

        await _settingsRepository.SaveLastUsedVpnProtocol(protocol);
    }

    public async Task<int> GetLastUsedVpnProtocol()
    {
        var vpnProtocol = await _settingsRepository.GetLastUsedVpnProtocol();

        return vpnProtocol;
    }

    private void EnableInternet()
    {
        if (_firewall.IsInternetDisabled())
        {
            _firewall.EnableInternet();
        }
    }

    private async Task DisableInternet(int protocol)
    {
        SplitTunnelingSettings splitTunnelingSettings = await _settingsRepository.GetSplitTunnelingSettings();

        // Bypassed IPs are passed only when IP split tunneling is on; otherwise an empty list is
        // sent even if BypassedIps holds entries.
        _firewall.DisableInternet(
            protocol,
            _appsToExcept.ToList(),
            splitTunnelingSettings.IsIpSplitTunnelingEnabled
                ? splitTunnelingSettings.BypassedIps.Select(a => a.Ip).ToList()
                : new List<string>());
    }
}
