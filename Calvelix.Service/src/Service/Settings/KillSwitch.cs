/*
 * Connects the kill-switch settings to the firewall. The firewall holds the live block state; the
 * settings repository holds the persisted flags and the last used protocol. EnableInternetKill
 * blocks traffic except for the configured apps and any bypassed IPs, and records the protocol
 * that GetLastUsedVpnProtocol later returns. Changing the kill-switch setting first lifts any
 * active block.
 */
using Calvelix.Service.Firewall;
using Calvelix.Service.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Service.Settings
{
    public sealed class KillSwitch : IKillSwitch
    {
        private readonly IFirewallManager _firewall;
        private readonly ISettingsRepository _settingsRepository;
        private readonly string[] _appsToExcept;

        public KillSwitch(IFirewallManager firewall, ISettingsRepository settingsRepository, string[] appsToExcept)
        {
            _firewall = firewall;
            _settingsRepository = settingsRepository;

            _appsToExcept = appsToExcept ?? Array.Empty<string>();
        }

        /// <summary>
        /// Any active block is lifted before the flag is saved, whether the switch is being turned
        /// on or off. Turning it on does not block by itself; that waits for EnableInternetKill.
        /// </summary>
        public void SetKillSwitch(bool isEnabled)
        {
            if (IsInternetKillEnabled()) DisableInternetKill();

            _settingsRepository.SaveKillSwitchEnabled(isEnabled);
        }

        public void DisableInternetKill() => EnableInternet();

        /// <summary>
        /// Blocks first, then saves the protocol, so GetLastUsedVpnProtocol reports the protocol
        /// the current block was set up for.
        /// </summary>
        public void EnableInternetKill(int protocol)
        {
            DisableInternet(protocol);
            _settingsRepository.SaveLastUsedVpnProtocol(protocol);
        }

        public bool IsKillSwitchEnabled() => _settingsRepository.GetKillSwitchSettings().IsKillSwitchEnabled;

        public bool IsInternetKillEnabled() => _firewall.IsInternetDisabled();

        private void EnableInternet()
        {
            if (_firewall.IsInternetDisabled())
                _firewall.EnableInternet();
        }  

        /// <summary>
        /// Bypassed IPs are exempted only while IP split tunneling is enabled; otherwise the
        /// firewall gets an empty list and only the constructor's apps are excepted.
        /// </summary>
        private void DisableInternet(int protocol)
        {
            var s = _settingsRepository.GetSplitTunnelingSettings();
            _firewall.DisableInternet(protocol,
                _appsToExcept.ToList(),
                s.IsIpSplitTunnelingEnabled
                    ? s.BypassedIps.Select(x => x.Ip).ToList()
                    : new List<string>());
        }

        public bool IsStrictKillSwitchEnabled() => _settingsRepository.GetKillSwitchSettings().IsStrictKillSwitchEnabled;

        public void SetStrictKillSwitch(bool isStrict) => _settingsRepository.SaveIsStrictKillSwitchEnabled(isStrict);

        public int GetLastUsedVpnProtocol() => _settingsRepository.GetVpnSettings().LastUsedVpnProtocol;
    }
}
