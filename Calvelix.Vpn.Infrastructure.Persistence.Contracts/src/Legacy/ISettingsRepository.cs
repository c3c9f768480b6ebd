/*
 * Legacy settings store for the last used VPN protocol, which is kept as an int. It also holds the
 * split tunneling settings, with an IP toggle and a list of bypassed IPs, the kill switch settings
 * and an optional VPN pause end time.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public interface ISettingsRepository
{
    Task<int> GetLastUsedVpnProtocol();
    Task SaveLastUsedVpnProtocol(int protocol);
    Task<SplitTunnelingSettings> GetSplitTunnelingSettings();
    Task SaveIsIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled);
    Task SaveBypassedIps(List< BypassedIp> bypassedIps);

    /// <summary>
    /// [Obsolete]
    /// Please use GetKillSwitchSettings from Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.KillSwitchRepository.cs
    /// </summary>
    /// <returns></returns>
    [Obsolete("Use GetKillSwitchSettings() from Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.KillSwitchRepository.cs")]
    Task<KillSwitchSettings> GetKillSwitchSettings();

    Task SavePauseVpnEnd(DateTime? pauseVpnEnd);
}
