/*
 * Writes single user preferences into the shared settings store. Every method passes a lambda or
 * method group to Store, awaits it, and in a few cases reads the UserSettings that Store returns.
 * Where fields depend on each other, one Store call changes all of them together, so no state with
 * only part of the change is written. The location, multi-hop, optimal-location and antivirus
 * setters raise their change events only after the awaited Store call finishes, so listeners hear
 * of a change only once its write has been awaited.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Intrusion;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Routing;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.General;
using Calvelix.Models;
using Calvelix.Streaming;
using Calvelix.Utils;
using Calvelix.Utils.System.Multilanguage;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage :
        IDedicatedIpSettingsStorage,
        IMaliciousNetworkDetectionSettingStorage,
        IPauseVpnSettings
    {
        /// <summary>
        /// Like most boolean setters here, the argument defaults to true, so calling it with no
        /// argument turns the option on.
        /// </summary>
        public async Task SetConnectOnStartup(bool value = true)
        {
            await Store(us => us.ConnectOnStartup = value);
        }

        public async Task SetConnectOnBoot(bool value = true)
        {
            await Store(us => us.ConnectOnBoot = value);
        }

        public async Task SetAutoOpen(bool value = true)
        {
            await Store(us => us.AutoOpen = value);
        }

        public async Task SetShowInTaskbar(bool value = true)
        {
            await Store(us => us.ShowInTaskbar = value);
        }

        public async Task SetTakeSnapshot(bool value = true)
        {
            await Store(us => us.TakeSnapshot = value);
        }

        /// <summary>
        /// Writes the same SsidInfo.AutoConnectSsid flag as SetAutoConnectOnSsidList, so either
        /// entry point has the same effect.
        /// </summary>
        public async Task SetAutoConnectSSID(bool value = true)
        {
            await Store(us => us.SsidInfo.AutoConnectSsid = value);
        }

        /// <summary>
        /// Writes the same SsidInfo.AutoDisconnectSsid flag as SetAutoDisconnectOnSsidList.
        /// </summary>
        public async Task SetAutoDisconnectSSID(bool value = true)
        {
            await Store(us => us.SsidInfo.AutoDisconnectSsid = value);
        }

        public async Task SetListOfSSIDs(List<string> list)
        {
            await Store(us => us.SsidInfo.ListOfSsids = list);
        }

        public async Task SetUsernameAndPassword(
            UserVpnCredentials credentials)
        {
            // Storing the credentials and switching UseManualCredentials on happen in one Store
            // call, so the flag is never saved as true without the credentials that go with it.
            await Store(us =>
            {
                us.VpnCredentials = credentials;
                us.UseManualCredentials = true;
            });
        }

        /// <summary>
        /// Turns manual credentials off, then builds the credentials to use from the two new values
        /// and returns them; the returned object is not written back to the settings here.
        /// </summary>
        public async Task<VpnCredentials> ResetUsernameAndPassword(
            VpnCredentialsAvailability vpnCredentialsAvailability,
            string newUsername,  string newPassword)
        {
            // The settings that Store returns are used below, so GetManualCredentialValue runs
            // against the stored VpnCredentials after the flag has been cleared.
            var userSettings = await Store(us =>
                us.UseManualCredentials = false);

            var username = userSettings.VpnCredentials
                .GetManualCredentialValue(newUsername);
            var password = userSettings.VpnCredentials
                .GetManualCredentialValue(newPassword);

            // The availability argument is passed straight through to VpnCredentials.From along
            // with the resolved username and password.
            var vpnCredentials = VpnCredentials.From(
                username,
                password,
                vpnCredentialsAvailability);

            return vpnCredentials;
        }

        public async Task SetHotKeysList(List<HotKeysCombination> list)
        {
            await Store(us => us.HotKeysCombinations = list);
        }

        public async Task SetCameraSimulation(bool value)
        {
            await Store(us => us.EnableCameraSimulation = value);
        }

        public async Task SetUseAlternativeSocket(bool value)
        {
            await Store(us => us.UseAlternativeSocket = value);
        }

        public async Task SetUseOpenSslPath(bool value)
        {
            await Store(us => us.UseOpenSslPath = value);
        }

        public async Task SetRetryOnAuthenticationFailure(bool value)
        {
            await Store(us => us.RetryOnAuthenticationFailure = value);
        }

        public async Task SetShowConnectionDetails(bool value)
        {
            await Store(us => us.ShowConnectionDetails = value);
        }

        public async Task SetSwitchConnectionStates(bool value)
        {
            // Switching connection states on also forces ShowConnectionDetails on. Switching it
            // off leaves ShowConnectionDetails as it was, so one call with true followed by one
            // with false ends with details still shown.
            await Store(us =>
            {
                us.SwitchConnectionStates = value;

                if (value)
                {
                    us.ShowConnectionDetails = true;
                }
            });
        }

        public async Task SetAutoConnectOnSsidList(bool value)
        {
            await Store(us => us.SsidInfo.AutoConnectSsid = value);
        }

        public async Task SetAutoDisconnectOnSsidList(bool value)
        {
            await Store(us => us.SsidInfo.AutoDisconnectSsid = value);
        }

        public async Task SetDnsType(DnsType dnsType)
        {
            await Store(userSettings => userSettings.DnsType = dnsType);
        }

        public async Task SetRestoreFirewallSettings(
            bool restorePreviousSettings)
        {
            await Store(userSettings => userSettings.RestorePreviousFirewallSettings = restorePreviousSettings);
        }

        public async Task SetKillSwitchOptions(KillSwitchOptions value)
        {
            await Store(userSettings => userSettings.KillSwitchOptions = value);
        }

        public async Task SetCleanWebVpnInSafeMode(bool value)
        {
            await Store(userSettings => userSettings.CleanWebVpnInSafeMode = value);
        }

        public async Task SetRoutes(List<LocationForRouting> routes)
        {
            await Store(userSettings => userSettings.RoutingSettings.Routes = routes);
        }

        public async Task SetIsVpnBackgroundModeEnabled(bool value)
        {
            await Store(userSettings => userSettings.IsVpnBackgroundModeEnabled = value);
        }

        public async Task SetSplitTunnelingAllNetworksMode(SplitTunnelingForAllNetworksMode value)
        {
            await Store(userSettings =>
                userSettings.RoutingSettings.SplitTunnelingForAllNetworksMode = value);
        }

        public async Task SetSplitTunnelingMode(SplitTunnelingMode value)
        {
            await Store(userSettings => userSettings.RoutingSettings.Mode = value);
        }

        /// <summary>
        /// The list that AddOrRemove returns is assigned back to Routes, so the stored routes are
        /// whatever that call produces for this location and flag.
        /// </summary>
        public async Task SetLocationForBypassing(Location location, bool value)
        {
            await Store(userSettings =>
                userSettings.RoutingSettings.Routes = userSettings
                    .RoutingSettings.Routes.AddOrRemove(location, value));
        }

        /// <summary>
        /// This overload stores the given time directly; the bool overload below maps to the
        /// extreme values instead.
        /// </summary>
        public async Task SetDisableDedicatedIpNotification(
            DateTime value)
        {
            await Store(userSettings => userSettings.DisableDedicatedIpNotification = value);
        }

        public async Task SetDisableDedicatedIpNotification(
            bool value = true)
        {
            // true stores DateTime.MaxValue and false stores DateTime.MinValue, so a caller that
            // compares a time against this field sees either a value no time can pass or one every
            // time has passed.
            await Store(userSettings => userSettings.DisableDedicatedIpNotification = value
                ? DateTime.MaxValue
                : DateTime.MinValue);
        }

        public async Task SetDisableDedicatedIpNotificationForApp(
            DateTimeOffset value)
        {
            // This overload stores the given DateTimeOffset; the bool overload below maps to
            // DateTimeOffset.MaxValue or MinValue, in the same way as the dedicated IP setter
            // above.
            await Store(userSettings => userSettings.DisableDedicatedIpNotificationForApp = value);
        }

        public async Task SetDisableDedicatedIpNotificationForApp(
            bool value = true)
        {
            await Store(userSettings => userSettings.DisableDedicatedIpNotificationForApp = value
                ? DateTimeOffset.MaxValue
                : DateTimeOffset.MinValue);
        }

        public async Task SetIsMaliciousNetworkDetectionEnabled(bool value)
        {
            await Store(userSettings => userSettings.IsMaliciousNetworkDetectionEnabled = value);
        }

        public async Task SetDoNotShowRiskyWifi(bool value = true)
        {
            await Store(userSettings => userSettings.DoNotShowRiskyWifiNotification = value);
        }

        public async Task SetRealtimeSnoozeOptions(RealtimeSnoozeOptions value)
        {
            await Store(userSettings => userSettings.RealtimeSnoozeOptions = value);
        }

        public async Task SetPaymentNotification(PaymentNotification value)
        {
            await Store(userSettings => userSettings.PaymentNotification = value);
        }

        public async Task SetLastReceivedDataIntrusionReminderToConnect(DateTime dateTime)
        {
            await Store(userSettings => userSettings.LastReceivedDataIntrusionReminderToConnect = dateTime);
        }

        public async Task SetReminderToConnectState(ReminderToConnectState value)
        {
            await Store(userSettings => userSettings.ReminderToConnectState = value);
        }

        /// <summary>
        /// Unlike the other setters this one returns the UserSettings from Store, so the caller can
        /// read the settings straight after the language change.
        /// </summary>
        public async Task<UserSettings> SetLanguage(Language language)
        {
            return await Store(userSettings => userSettings.Language = language);
        }

        public async Task SetAutoTriggerHotkeys(bool value)
        {
            await Store(userSettings => userSettings.AutoTriggerHotkeys = value);
        }

        public async Task SetOnboardingDone(bool value)
        {
            await Store(userSettings => userSettings.OnboardingDone = value);
        }

        /// <summary>
        /// Takes no argument and only ever sets the flag to true; nothing in this class clears it.
        /// </summary>
        public async Task SetIsReportProblemPresetShown()
        {
            await Store(userSettings => userSettings.IsReportProblemPresetShown = true);
        }

        public async Task SetUnreadMessagesCount(int value)
        {
            await Store(userSettings => userSettings.UnreadMessagesCount = value);
        }

        public async Task SetLastUsedStatistics(long value)
        {
            await Store(userSettings => userSettings.LastUsedStatistics = value);
        }

        public async Task SetMaxTotalSpeed(string value)
        {
            await Store(userSettings => userSettings.MaxTotalSpeed = value);
        }

        public async Task SetDnsVersion(DnsVersion value)
        {
            // Changes only Version inside the existing DnsSettings, while SetDnsForAppSettings
            // below replaces the whole DnsSettings object.
            await Store(userSettings => userSettings.DnsSettings.Version = value);
        }

        public async Task SetDnsForAppSettings(DnsSettings value)
        {
            await Store(userSettings => userSettings.DnsSettings = value);
        }

        public async Task SetSelectedImportPath(string value)
        {
            await Store(userSettings => userSettings.ImportOvpnPath = value);
        }

        /// <summary>
        /// Enqueue adds the location to the existing multi-hop queue rather than replacing it, so
        /// repeated calls build up entries until ClearLastMultiHop empties it.
        /// </summary>
        public async Task SetLastMultiHop(Location location)
        {
            await Store(userSettings => userSettings.ListMultiHop.Enqueue(location));
            // Raised after the awaited Store call with the location just queued; if there are no
            // subscribers, the null-conditional call does nothing.
            LastMultiHopUpdated?.Invoke(this, location);
        }

        public async Task SetLastManualLocation(ManualLocation location)
        {
            // The method group SaveLastManualLocation is passed as the action, so the location
            // object decides which fields of the settings it writes.
            await Store(location.SaveLastManualLocation);
        }

        public async Task SetLastUsedLocation(Location location)
        {
            // SaveAsLastUsedLocation decides how the recent list changes, so the event below sends
            // RecentLocations read from the returned settings, not the location argument.
            var userSettings = await Store(location.SaveAsLastUsedLocation);
            RecentLocationSettingsUpdated?.Invoke(this, userSettings.RecentLocations);
        }

        public async Task SetRecentLocations(List<Location> locations)
        {
            await Store(us => us.RecentLocations = locations);
            // The event sends the list passed in, not one read back from Store.
            RecentLocationSettingsUpdated?.Invoke(this, locations);
        }

        public async Task ClearLastUsedLocationsList()
        {
            // Clear empties the stored list in place, and NotifyRecentLocationSettingsUpdated then
            // gets that list, now empty, from the returned settings.
            var userSettings = await Store(us => us.RecentLocations.Clear());
            NotifyRecentLocationSettingsUpdated(userSettings.RecentLocations);
        }

        public async Task ClearLastManualLocation()
        {
            // All three manual location fields are set to null in one Store call, so no stale
            // target is left for city, gateway or geo.
            var userSettings = await Store(us =>
            {
                us.LastManualLocationToSpecificCity = null;
                us.LastManualLocationToGateway = null;
                us.LastManualLocationToGeo = null;
            });

            // Recent-location listeners are notified here even though RecentLocations itself is
            // not changed by this method.
            NotifyRecentLocationSettingsUpdated(userSettings.RecentLocations);
        }

        public async Task ClearLastMultiHop()
        {
            // Unlike the location clear methods, clearing the multi-hop queue raises no event.
            await Store(us => us.ListMultiHop.Clear());
        }

        public async Task ResetRealTimeProtections()
        {
            // Both real-time protection fields are reset in one Store call: detection goes back to
            // UserSettings.DefaultIsMaliciousNetworkDetectionEnabled and snoozing to
            // RealtimeSnoozeOptions.None.
            await Store(us =>
            {
                us.IsMaliciousNetworkDetectionEnabled =
                    UserSettings.DefaultIsMaliciousNetworkDetectionEnabled;

                us.RealtimeSnoozeOptions =
                    RealtimeSnoozeOptions.None;
            });
        }

        public async Task SetOptimalLocation(OptimalLocationType type)
        {
            // Stores the result of Location.Fastest for the given type as the last used location,
            // through the same SaveAsLastUsedLocation path as SetLastUsedLocation.
            await Store(
                us => Location.Fastest(type).SaveAsLastUsedLocation(us));
            // Only OptimalLocationTypeUpdated is raised here; RecentLocationSettingsUpdated is
            // not, although the last used location was written.
            OptimalLocationTypeUpdated?.Invoke(this, type);
        }

        public async Task SavePauseFlushDnsSetting(bool enableFlushDns)
        {
            await Store(us => us.EnableFlushDnsDaemonMode = enableFlushDns);
        }

        public async Task SetShowScreenRecordingBlockingToast(bool value)
        {
            await Store(us => us.ShowScreenRecordingBlockingToast = value);
        }

        public async Task SetBlockScreenRecording(bool value)
        {
            await Store(us => us.BlockScreenRecording = value);
        }
        
        /// <summary>
        /// The start time is stored as DateTime while the end time below is stored as
        /// DateTimeOffset, so callers must pass each one in its own type.
        /// </summary>
        public async Task SetPauseVpnStartTime(DateTime time)
        {
            await Store(us => us.PauseVpnStartTime = time);
        }
        
        public async Task SetPauseVpnEndTime(DateTimeOffset time)
        {
            await Store(us => us.PauseVpnEndTime = time);
        }
        
        /// <summary>
        /// The type, mode and network-change values saved by these three setters are kept as
        /// separate fields, each written by its own Store call.
        /// </summary>
        public async Task SetPauseVpnPreviousVpnType(VpnType type)
        {
            await Store(us => us.PauseVpnPreviousVpnType = type);
        }
        
        public async Task SetPauseVpnPreviousVpnMode(VpnMode mode)
        {
            await Store(us => us.PauseVpnPreviousVpnMode = mode);
        }
        
        public async Task SetPauseVpnPreviousNetworkChange(VpnNetworkChange networkChange)
        {
            await Store(us => us.PauseVpnPreviousNetworkChange = networkChange);
        }
    }

    #region Antivirus

    public partial class SettingsStorage
    {
        public async Task SetIsAntivirusInstalled(bool value)
        {
            // The event sends EnableAntivirusVpnProtection read from the returned settings, not
            // the installed flag just written, so listeners always get the protection setting.
            var userSettings = await Store(us => us.IsAntivirusInstalled = value);
            AntivirusVpnProtectionEnabledSettingUpdated?.Invoke(this,
                userSettings.EnableAntivirusVpnProtection);
        }

        public async Task SetEnableAntivirusVpnProtection(bool value)
        {
            await Store(us => us.EnableAntivirusVpnProtection = value);
            // Here the event sends the value passed in, raised after the awaited Store call.
            AntivirusVpnProtectionEnabledSettingUpdated?.Invoke(this,
                value);
        }

        public async Task SetIsAntivirusChecked(bool value)
        {
            // Marking the antivirus as checked also clears the when-no-VPN-protection check flag
            // and records DateTime.UtcNow as the last beta warning time, all in one write.
            await Store(us =>
            {
                us.IsAntivirusChecked = value;
                us.IsAntivirusCheckedWhenNoVpnProtectionIsReceived = false;
                us.LastAntivirusCheckBetaWarning = DateTime.UtcNow;
            });
        }

        public async Task SetIsAntivirusCheckedWhenNoVpnProtectionIsReceived(bool value)
        {
            await Store(us => us.IsAntivirusCheckedWhenNoVpnProtectionIsReceived = value);
        }
    }

    #endregion

    public partial class SettingsStorage
    {
        /// <summary>
        /// The date is nullable, so passing null stores no accepted date.
        /// </summary>
        public async Task SetLastAcceptedDataCollectionDate(DateTime? date)
        {
            await Store(setting => setting.LastAcceptedDataCollectionDate = date);
        }

        public async Task SetLastShownDataCollectionDate(DateTime date)
        {
            await Store(setting => setting.LastShownDataCollectionDate = date);
        }
    }
}
