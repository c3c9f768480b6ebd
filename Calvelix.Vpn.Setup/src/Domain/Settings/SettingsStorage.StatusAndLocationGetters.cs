/*
 * Reads single user preferences and remembered state, such as notification toggles, last and
 * recent locations, payment notices and feature flags. Every getter here awaits a new
 * GetUserSettings call on the shared _settingsClient and returns one property of the result.
 * Nothing is cached in this part of the class, and the getters need no set order. A caller that
 * wants several values makes one fetch per getter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.API;
using Calvelix.Domain.Commands;
using Calvelix.Domain.Connection.Kill_switch.Notifications;
using Calvelix.Domain.Connection.MN_Detection;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Logging;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Protocols;
using Calvelix.Domain.Servers;
using Calvelix.Domain.Servers.Countries;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.UpdateProvider.Miscellaneous;
using Calvelix.Domain.UserInfo;
using Calvelix.Domain.Vpn.Dedicated_Ip;
using Calvelix.Domain.Vpn.Pausing;
using Calvelix.External.Storage;
using Calvelix.Windows.SettingsService;
using EsetStatus = Calvelix.Domain.Settings.EsetStatus;

using static Calvelix.Domain.Functional.TryCatch;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {

        /// <summary>
        /// Nothing here catches errors, so a fault from GetUserSettings is rethrown by the await to
        /// the caller.
        /// </summary>
        public async Task<bool> IsStatusNotificationsOn()
        {
            return (await _settingsClient.GetUserSettings()).IsStatusNotificationsOn;
        }

        public async Task<bool> IsKillSwitchNotificationsEnabled()
        {
            return (await _settingsClient.GetUserSettings()).IsKillSwitchNotificationsEnabled;
        }

        public async Task<bool> IsWindowMaximized()
        {
            return (await _settingsClient.GetUserSettings()).IsWindowMaximized;
        }

        public async Task<bool> IsUnsecureNetworkWarningEnabled()
        {
            return (await _settingsClient.GetUserSettings()).IsUnsecureNetworkWarningEnabled;
        }

        /// <summary>
        /// Returns LastLocation exactly as it is held in the settings object, with no default put
        /// in its place, unlike the malicious network detection getter.
        /// </summary>
        public async Task<Location> GetLastLocation()
        {
            return (await _settingsClient.GetUserSettings()).LastLocation;
        }

        /// <summary>
        /// The Option wrapper lets callers tell a missing optimal location from a stored one
        /// without checking for null.
        /// </summary>
        public async Task<Option<Location>> GetLastOptimalLocation()
        {
            return (await _settingsClient.GetUserSettings()).LastOptimalLocation;
        }

        public async Task<OptimalLocationType> GetOptimalLocationType()
        {
            return (await _settingsClient.GetUserSettings()).OptimalLocationType;
        }

        /// <summary>
        /// Returns the RecentManualLocations list from the fetched settings object as it is; no
        /// sorting or filtering happens here.
        /// </summary>
        public async Task<List<ManualLocation>> GetRecentManualLocations()
        {
            return (await _settingsClient.GetUserSettings()).RecentManualLocations;
        }

        public async Task<PaymentNotification> GetLastPaymentNotification()
        {
            return (await _settingsClient.GetUserSettings()).LastPaymentNotification;
        }


        public async Task<MaliciousNetworkDetectionSettings> GetMaliciousNetworkDetectionSettings()
        {
            // If the stored settings have no value here, a new MaliciousNetworkDetectionSettings
            // with its default values is returned, so this getter never returns null; that default
            // object is not saved back.
            return (await _settingsClient.GetUserSettings()).MaliciousNetworkDetectionSettings ?? new MaliciousNetworkDetectionSettings();
        }

        public async Task<bool> IsLocalNetworkEnabled()
        {
            return (await _settingsClient.GetUserSettings()).IsLocalNetworkEnabled;
        }

        public async Task<bool> IsLanguagesRemovalShown()
        {
            return (await _settingsClient.GetUserSettings()).IsLanguagesRemovalShown;
        }


        /// <summary>
        /// Reports only the stored OsAutoStart preference; this getter does not check whether the
        /// operating system really starts the app.
        /// </summary>
        public async Task<bool> OsAutoStart()
        {
            return (await _settingsClient.GetUserSettings()).OsAutoStart;
        }

        public async Task<bool> IsMultiHopInitialized()
        {
            return (await _settingsClient.GetUserSettings()).IsMultiHopInitialized;
        }

        public async Task<bool> RestrictionModeCheckEnabled()
        {
            return (await _settingsClient.GetUserSettings()).RestrictionModeCheckEnabled;
        }
    }
}
