/*
 * These private async readers each await _jsonStorage.GetUserSettings() and return a single field
 * of the result, feeding the public settings interfaces this partial class implements. No reader
 * caches anything, so every call fetches the user settings again, and each value is as current as
 * the storage layer returns it. Most readers pass the field through unchanged; User is the only
 * one that turns null into Option.None.
 */
using NLog;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Calvelix.Common.Encoding.Interfaces;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {
        /// <summary>
        /// The ISO code is returned as stored, with no validation or normalization here.
        /// </summary>
        private async Task<string> UserCountryIsoCode()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.UserCountryIsoCode;
        }
        
        /// <summary>
        /// The update level is an int returned as stored; no range check is applied.
        /// </summary>
        private async Task<int> UserUpdateLevel()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.UserUpdateLevel;
        }

        private async Task<bool> WasThreatsRemainingShown()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasThreatsRemainingShown;
        }

        private async Task<bool> WasNotifiedAntivirusUpdateNeeded()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasNotifiedAntivirusUpdateNeeded;
        }

        private async Task<bool> WasNotifiedAboutRemainingAntivirusProductLeftovers()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasNotifiedAboutRemainingAntivirusProductLeftovers;
        }

        private async Task<bool> WasNotifiedAboutFailedWebcamProtectionInstallation()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasNotifiedAboutFailedWebcamProtectionInstallation;
        }

        /// <summary>
        /// The enum value is passed through as stored, with no check that it names a defined
        /// member.
        /// </summary>
        private async Task<VpnProtocol> VpnProtocolType()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.VpnProtocolType;
        }

        private async Task<ReminderToConnectState> ReminderToConnectState()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.ReminderToConnectState;
        }

        private async Task<bool> WasOnboarded()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasOnboarded;
        }
        
        private async Task<bool> WasKillSwitchExplained()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WasKillSwitchExplained;
        }

        /// <summary>
        /// Unlike User below, no null check or Option wrapping is applied to the key pair.
        /// </summary>
        private async Task<KeyPair> WireguardKeyPair()
        {
            var userSettings = await _jsonStorage.GetUserSettings();
            return userSettings.WireguardKeyPair;
        }

        /// <summary>
        /// The list is returned as it stands on the settings object, and null is not mapped to an
        /// empty list.
        /// </summary>
        private async Task<List<string>> TrustedNetworks()
        {
            return (await _jsonStorage.GetUserSettings()).TrustedNetworks;
        }

        /// <summary>
        /// Wraps the possibly null User so callers test for presence through Option instead of a
        /// null check.
        /// </summary>
        private async Task<Option<User>> User()
        {
            var user = (await _jsonStorage.GetUserSettings()).User;
            // The cast relies on Option<User>'s conversion from User; null takes the None branch.
            return user != null ? (Option<User>)user : Option<User>.None;
        }

        private async Task<bool> IsUpdateAvailable()
        {
            return (await _jsonStorage.GetUserSettings()).IsUpdateAvailable;
        }
    }
}
