/*
 * Persists user settings through an IUserSettingsDataStorage and announces each change through one
 * typed event per setting. Most setters pass a mutation delegate to the data storage, then raise
 * the matching event with the value they were given, so subscribers hear of a change only after
 * its save has been awaited. Read-modify-write sequences use the shared IAsyncLock: recent
 * locations, trusted-network removal, the malicious-network flags, referral click data and the
 * full reset. InitializeSettings and InitializeRecentLocations save nothing and replay the stored
 * values, so they reach only the handlers attached before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Entities.Users;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events.EventArguments;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VpnConnection.Protocols;
using Calvelix.ApplicationRoutines;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Functional;
using Calvelix.Domain.IpRotator;
using System.Globalization;
using Calvelix.Domain.MaliciousNetworkDetection;
using Tracking.Domain.ReferralLink;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {
        /// <summary>
        /// Source and sink for the UserSettings object. Every read and write in this class goes
        /// through it, either as a whole-object Save or as a delegate-based Save that applies one
        /// change.
        /// </summary>
        private readonly IUserSettingsDataStorage dataStorage;
        /// <summary>
        /// Orders the read-modify-write sequences in this class against each other. Only the
        /// methods that take it are ordered this way; the delegate-based setters do not take it.
        /// </summary>
        private readonly IAsyncLock asyncLock;

        /// <summary>
        /// Both dependencies are stored as given, with no null checks, so a null argument shows up
        /// only on the first call that uses it.
        /// </summary>
        public SettingsStorage(IAsyncLock asyncLock, IUserSettingsDataStorage dataStorage)
        {
            this.dataStorage = dataStorage;
            this.asyncLock = asyncLock;
        }

        /// <summary>
        /// One event per setting; each handler receives this instance as sender and the new value.
        /// They are raised after the matching save has been awaited, so a handler that reads
        /// settings back sees the stored value. Handlers run synchronously within the raising
        /// method, and an exception in one of them stops that method's remaining steps.
        /// </summary>
        public event SettingsChangedHandler<List<Location>> RecentLocationsChanged;
        public event SettingsChangedHandler<IList<string>> TrustedNetworksChanged;
        public event SettingsChangedHandler<VpnProtocolType> VpnProtocolChanged;
        public event SettingsChangedHandler<bool> RestrictionModeChanged;
        public event SettingsChangedHandler<IList<string>> SplitTunnelingChanged;
        public event SettingsChangedHandler<bool> ReverseSplitTunnelingChanged;
        public event SettingsChangedHandler<bool> IpSplitTunnelingChanged;
        public event SettingsChangedHandler<List<string>> AppsChanged;
        public event SettingsChangedHandler<List<string>> ReverseAppsChanged;
        public event SettingsChangedHandler<List<string>> WebsitesChanged;
        public event SettingsChangedHandler<bool> CleanWebChanged;
        public event SettingsChangedHandler<bool> TransferredDataLoggingStatusChanged;
        public event SettingsChangedHandler<AutoConnectStatusArgs> AutoConnectStatusChanged;
        public event SettingsChangedHandler<Location> AutoConnectLocationChanged;
        public event SettingsChangedHandler<int> TotalTicketsChanged;
        public event SettingsChangedHandler<bool> IsDarkModeChanged;
        public event SettingsChangedHandler<bool> IsStatusNotificationsOnChanged;
        public event SettingsChangedHandler<int> TotalTimesReferralLinkCopiedChanged;
        public event SettingsChangedHandler<OptimalLocationType> OptimalLocationTypeChanged;
        public event SettingsChangedHandler<bool> CrashReportsChanged;
        public event SettingsChangedHandler<IList<Experiment>> ExperimentsListChanged;
        public event SettingsChangedHandler<bool> IsLocalNetworkEnabledChanged;
        public event SettingsChangedHandler<CultureInfo> InterfaceLanguageChanged;
        public event SettingsChangedHandler<bool> IpRotatorChanged;
        public event SettingsChangedHandler<Option<AntivirusReminder>> AntivirusReminderChanged;
        public event SettingsChangedHandler<MaliciousNetworkDetectionSettings> MaliciousNetworkDetectionSettingChanged;
        public event SettingsChangedHandler<Location> PreferredLocationChanged;

        /// <summary>
        /// Passes straight through to the data storage without taking the lock.
        /// </summary>
        public async Task<UserSettings> GetUserSettings()
        {
            return await dataStorage.GetUserSettings();
        }

        /// <summary>
        /// Read-modify-write under the lock: it loads the current settings, lets the caller mutate
        /// them in place, saves that same object and returns it. The delegate runs while the lock
        /// is held.
        /// </summary>
        private async Task<UserSettings> Save(Action<UserSettings> changeSettings)
        {
            using (await asyncLock.LockAsync())
            {
                UserSettings currentSettings = await dataStorage.GetUserSettings();
                changeSettings(currentSettings);
                await dataStorage.Save(currentSettings);
                return currentSettings;
            }
        }

        /// <summary>
        /// Replays every stored value except the recent locations to current subscribers, and saves
        /// nothing. This is the only place in the class where AutoConnectStatusArgs gets
        /// isFirstLoading true, which lets handlers tell this initial replay from a later change.
        /// Recent locations are raised by InitializeRecentLocations instead.
        /// </summary>
        public async Task InitializeSettings()
        {
            var settings = await dataStorage.GetUserSettings();

            VpnProtocolChanged?.Invoke(this, settings.VpnProtocolType);
            TrustedNetworksChanged?.Invoke(this, settings.TrustedNetworks);
            RestrictionModeChanged?.Invoke(this, settings.RestrictionModeCheckEnabled);
            SplitTunnelingChanged?.Invoke(this, settings.SplitTunneling);
            ReverseSplitTunnelingChanged?.Invoke(this, settings.ReverseAppSplitTunnelingEnabled);
            IpSplitTunnelingChanged?.Invoke(this, settings.IpSplitTunneling);
            AppsChanged?.Invoke(this, settings.Applications);
            ReverseAppsChanged?.Invoke(this, settings.ReverseApplications);
            WebsitesChanged?.Invoke(this, settings.Websites);
            CleanWebChanged?.Invoke(this, settings.CleanWebEnabled);
            TransferredDataLoggingStatusChanged?.Invoke(this, settings.IsTransferedDataEnabled);
            AutoConnectStatusChanged?.Invoke(this,
                new AutoConnectStatusArgs(settings.AutoConnectEnabled, isFirstLoading: true));
            AutoConnectLocationChanged?.Invoke(this, settings.AutoConnectLocation);
            TotalTicketsChanged?.Invoke(this, settings.TotalTicketsSent);
            IsDarkModeChanged?.Invoke(this, settings.IsDarkMode);
            IsStatusNotificationsOnChanged?.Invoke(this, settings.IsStatusNotificationsOn);
            TotalTimesReferralLinkCopiedChanged?.Invoke(this, settings.TotalTimesReferralLinkCopied);
            OptimalLocationTypeChanged?.Invoke(this, settings.OptimalLocationType);
            CrashReportsChanged?.Invoke(this, settings.SendCrashReports);
            ExperimentsListChanged?.Invoke(this, settings.ExperimentsList);
            IsLocalNetworkEnabledChanged?.Invoke(this, settings.IsLocalNetworkEnabled);
            // An unknown culture name throws CultureNotFoundException before the remaining events
            // are raised; a null name falls back to the invariant culture.
            InterfaceLanguageChanged?.Invoke(this, new CultureInfo(settings.CultureName ?? string.Empty));
            IpRotatorChanged?.Invoke(this, settings.IsIpRotatorEnabled);
            AntivirusReminderChanged?.Invoke(this, settings.AntivirusReminder);
            MaliciousNetworkDetectionSettingChanged?.Invoke(this, settings.MaliciousNetworkDetectionSettings);
            PreferredLocationChanged?.Invoke(this, settings.PreferredLocation);
        }

        /// <summary>
        /// Raises RecentLocationsChanged with the stored list. It is separate from
        /// InitializeSettings, so callers decide when recent locations are replayed.
        /// </summary>
        public async Task InitializeRecentLocations()
        {
            var settings = await dataStorage.GetUserSettings();
            RecentLocationsChanged?.Invoke(this, settings.RecentLocations);
        }

        /// <summary>
        /// Replaces the stored settings with the defaults and then announces every setting,
        /// RecentLocationsChanged included. The save and all notifications happen while the lock is
        /// held, so no other locked write can come between the reset and its events. Unlike
        /// InitializeSettings, the auto-connect event carries isFirstLoading false.
        /// </summary>
        public async Task ResetAllSettings()
        {
            using (await asyncLock.LockAsync())
            {
                // CreateDefault supplies every field; the two assignments below override the
                // defaults, turning IP split tunneling off and giving an empty recent-locations
                // list.
                var settings = UserSettings.CreateDefault();
                settings.IpSplitTunneling = false;
                settings.RecentLocations = new List<Location>();
                await dataStorage.Save(settings);

                VpnProtocolChanged?.Invoke(this, settings.VpnProtocolType);
                TrustedNetworksChanged?.Invoke(this, settings.TrustedNetworks);
                RestrictionModeChanged?.Invoke(this, settings.RestrictionModeCheckEnabled);
                SplitTunnelingChanged?.Invoke(this, settings.SplitTunneling);
                ReverseSplitTunnelingChanged?.Invoke(this, settings.ReverseAppSplitTunnelingEnabled);
                IpSplitTunnelingChanged?.Invoke(this, settings.IpSplitTunneling);
                AppsChanged?.Invoke(this, settings.Applications);
                ReverseAppsChanged?.Invoke(this, settings.ReverseApplications);
                WebsitesChanged?.Invoke(this, settings.Websites);
                CleanWebChanged?.Invoke(this, settings.CleanWebEnabled);
                TransferredDataLoggingStatusChanged?.Invoke(this, settings.IsTransferedDataEnabled);
                AutoConnectStatusChanged?.Invoke(this,
                    new AutoConnectStatusArgs(settings.AutoConnectEnabled, isFirstLoading: false));
                AutoConnectLocationChanged?.Invoke(this, settings.AutoConnectLocation);
                TotalTicketsChanged?.Invoke(this, settings.TotalTicketsSent);
                IsDarkModeChanged?.Invoke(this, settings.IsDarkMode);
                IsStatusNotificationsOnChanged?.Invoke(this, settings.IsStatusNotificationsOn);
                TotalTimesReferralLinkCopiedChanged?.Invoke(this, settings.TotalTimesReferralLinkCopied);
                OptimalLocationTypeChanged?.Invoke(this, settings.OptimalLocationType);
                CrashReportsChanged?.Invoke(this, settings.SendCrashReports);
                ExperimentsListChanged?.Invoke(this, settings.ExperimentsList);
                IsLocalNetworkEnabledChanged?.Invoke(this, settings.IsLocalNetworkEnabled);
                RecentLocationsChanged?.Invoke(this, settings.RecentLocations);
                InterfaceLanguageChanged?.Invoke(this, new CultureInfo(settings.CultureName));
                IpRotatorChanged?.Invoke(this, settings.IsIpRotatorEnabled);
                AntivirusReminderChanged?.Invoke(this, settings.AntivirusReminder);
                MaliciousNetworkDetectionSettingChanged?.Invoke(this, settings.MaliciousNetworkDetectionSettings);
                PreferredLocationChanged?.Invoke(this, settings.PreferredLocation);
            }
        }

        /// <summary>
        /// Removes a dedicated IP from every place a location is kept. The dedicated IP location is
        /// cleared, recent locations are filtered, and the auto-connect and preferred locations
        /// fall back to the Fastest optimal location if they pointed at this id. Each step is its
        /// own save, so the sequence is not atomic as a whole.
        /// </summary>
        public async Task RemoveDedicatedIpLocations(int dedicatedIpId)
        {
            await SaveDedicatedIpLocation(null);

            var recentLocations = await GetRecentLocations();
            // Keeps only entries whose DedicatedIpId differs. For example, recents [A(id 7), B(id
            // 3), C(id 7)] with dedicatedIpId 7 save as [B]. SaveRecentLocations then raises
            // RecentLocationsChanged with that list.
            var recentLocationWithoutDedicatedIp = recentLocations.Where(location => location.DedicatedIpId != dedicatedIpId).ToList();
            await SaveRecentLocations(recentLocationWithoutDedicatedIp);

            var autoConnectLocation = await GetAutoConnectLocation();
            // A null auto-connect location makes the left side null, which never equals the int
            // id, so nothing is replaced in that case.
            if (autoConnectLocation?.DedicatedIpId == dedicatedIpId)
            {
                var optimalLocation = new OptimalLocation(OptimalLocationType.Fastest);
                await SaveAutoConnectLocation(optimalLocation);
                AutoConnectLocationChanged?.Invoke(this, optimalLocation);
            }

            var preferredLocation = await GetPreferredLocation();
            // The preferred location is an Option, so its id is read only when a value is present.
            if (preferredLocation.HasValue && preferredLocation.Value.DedicatedIpId == dedicatedIpId)
            {
                var optimalLocation = new OptimalLocation(OptimalLocationType.Fastest);
                await SavePreferredLocation(optimalLocation);
                // The optimal-location type is also set to Fastest, which raises
                // OptimalLocationTypeChanged, so the stored type matches the new preferred
                // location.
                await SaveOptimalLocationType(OptimalLocationType.Fastest);
            }
        }

        /// <summary>
        /// Keeps a most-recent-first list capped at five entries. An equal entry, by Location's
        /// equality, is removed before the new one goes to the front, so saving a location again
        /// moves it instead of duplicating it. Example: [A,B,C,D,E] plus C gives [C,A,B,D,E]; plus
        /// F gives [F,A,B,C,D], which drops E.
        /// </summary>
        public async Task SaveRecentLocation(Location location)
        {
            if (location == null)
            {
                throw new ArgumentNullException("Location cannot be null when saving recent location");
            }

            // The list returned from the stored settings is edited in place here and then written
            // back whole by SaveRecentLocations.
            var recentLocations = await GetRecentLocations();

            if (recentLocations.Contains(location))
            {
                recentLocations.Remove(location);
            }

            recentLocations.Insert(0, location);
            // Take(5) keeps the five newest entries; a shorter list is saved unchanged.
            var limitedRecent = recentLocations.Take(5).ToList();
            await SaveRecentLocations(limitedRecent);
        }

        /// <summary>
        /// The stored value is the result of OptimalLocation.From(location), whereas the event
        /// carries the location argument itself.
        /// </summary>
        public async Task SaveAutoConnectLocation(Location location)
        {
            await dataStorage.Save(x => x.AutoConnectLocation = OptimalLocation.From(location));
            AutoConnectLocationChanged?.Invoke(this, location);
        }

        /// <summary>
        /// Like the other single-value setters below, this saves through the data storage's
        /// delegate overload without asyncLock. It then raises the event with the argument, not
        /// with a value read back.
        /// </summary>
        public async Task SaveCleanWebEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.CleanWebEnabled = isEnabled);
            CleanWebChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveVpnProtocol(VpnProtocolType vpnProtocolType)
        {
            await dataStorage.Save(x => x.VpnProtocolType = vpnProtocolType);
            VpnProtocolChanged?.Invoke(this, vpnProtocolType);
        }

        public async Task SaveRestrictionMode(bool isEnabled)
        {
            await dataStorage.Save(x => x.RestrictionModeCheckEnabled = isEnabled);
            RestrictionModeChanged?.Invoke(this, isEnabled);
        }

        /// <summary>
        /// The settings are read again after the add, so the event carries the whole stored list
        /// rather than only the added name.
        /// </summary>
        public async Task AddTrustedNetwork(string trustedNetwork)
        {
            await dataStorage.Save(x => x.TrustedNetworks.Add(trustedNetwork));
            var settings = await dataStorage.GetUserSettings();
            TrustedNetworksChanged?.Invoke(this, settings.TrustedNetworks);
        }

        /// <summary>
        /// Reads and edits the list outside the lock, then writes it back through the locked Save
        /// by assigning the edited list. Removing a name that is absent leaves the list unchanged,
        /// but the list is still saved and the event still fires.
        /// </summary>
        public async Task RemoveTrustedNetwork(string trustedNetwork)
        {
            UserSettings settings = await dataStorage.GetUserSettings();
            var trustedNetworks = settings.TrustedNetworks;
            trustedNetworks.Remove(trustedNetwork);
            await Save(x => x.TrustedNetworks = trustedNetworks);
            TrustedNetworksChanged?.Invoke(this, trustedNetworks);
        }

        /// <summary>
        /// The not-trusted list has no change event, so additions and removals here are saved
        /// without notifying anyone.
        /// </summary>
        public async Task AddNotTrustedNetwork(string notTrustedNetwork)
        {
            await dataStorage.Save(x => x.NotTrustedNetworks.Add(notTrustedNetwork));
        }

        public async Task RemoveNotTrustedNetwork(string notTrustedNetwork)
        {
            await dataStorage.Save(x => x.NotTrustedNetworks.Remove(notTrustedNetwork));
        }

        public async Task SaveTotalTimesReferralLinkCopied(int totalTimesReferralLinkCopied)
        {
            await dataStorage.Save(x => x.TotalTimesReferralLinkCopied = totalTimesReferralLinkCopied);
            TotalTimesReferralLinkCopiedChanged?.Invoke(this, totalTimesReferralLinkCopied);
        }

        public async Task SaveDarkMode(bool isEnabled)
        {
            await dataStorage.Save(x => x.IsDarkMode = isEnabled);
            IsDarkModeChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveStatusNotifications(bool isEnabled)
        {
            await dataStorage.Save(x => x.IsStatusNotificationsOn = isEnabled);
            IsStatusNotificationsOnChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveOptimalLocationType(OptimalLocationType optimalLocationType)
        {
            await dataStorage.Save(x => x.OptimalLocationType = optimalLocationType);
            OptimalLocationTypeChanged?.Invoke(this, optimalLocationType);
        }

        public async Task SaveSendCrashReports(bool areEnabled)
        {
            await dataStorage.Save(x => x.SendCrashReports = areEnabled);
            CrashReportsChanged?.Invoke(this, areEnabled);
        }

        /// <summary>
        /// AutoConnectStatusArgs carries isFirstLoading false here, marking a change as opposed to
        /// the replay in InitializeSettings.
        /// </summary>
        public async Task SaveAutoConnectionEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.AutoConnectEnabled = isEnabled);
            AutoConnectStatusChanged?.Invoke(this,
                new AutoConnectStatusArgs(isEnabled, isFirstLoading: false));
        }

        public async Task SaveWebsites(List<string> addresses)
        {
            await dataStorage.Save(x => x.Websites = addresses);
            WebsitesChanged?.Invoke(this, addresses);
        }

        public async Task SaveTransferedDataEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.IsTransferedDataEnabled = isEnabled);
            TransferredDataLoggingStatusChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveReverseApps(List<string> apps)
        {
            await dataStorage.Save(x => x.ReverseApplications = apps);
            ReverseAppsChanged?.Invoke(this, apps);
        }

        public async Task SaveSplitTunneling(IList<string> addresses)
        {
            await dataStorage.Save(x => x.SplitTunneling = addresses);
            SplitTunnelingChanged?.Invoke(this, addresses);
        }

        public async Task SaveApps(List<string> apps)
        {
            await dataStorage.Save(x => x.Applications = apps);
            AppsChanged?.Invoke(this, apps);
        }

        public async Task SaveReverseAppSplitTunnelingEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.ReverseAppSplitTunnelingEnabled = isEnabled);
            ReverseSplitTunnelingChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveIpSplitTunnelingEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.IpSplitTunneling = isEnabled);
            IpSplitTunnelingChanged?.Invoke(this, isEnabled);
        }

        public async Task SaveSentTickets(int sentTickets)
        {
            await dataStorage.Save(x => x.TotalTicketsSent = sentTickets);
            TotalTicketsChanged?.Invoke(this, sentTickets);
        }

        public async Task SaveExperimentsList(List<Experiment> experiments)
        {
            await dataStorage.Save(x => x.ExperimentsList = experiments);
            ExperimentsListChanged?.Invoke(this, experiments);
        }

        public async Task SaveIsLocalNetworkEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.IsLocalNetworkEnabled = isEnabled);
            IsLocalNetworkEnabledChanged?.Invoke(this, isEnabled);
        }

        /// <summary>
        /// Only the culture's Name is persisted. InitializeSettings later rebuilds a CultureInfo
        /// from that name, so the language is restored by name alone.
        /// </summary>
        public async Task SaveInterfaceLanguage(CultureInfo interfaceLanguage)
        {
            await dataStorage.Save(x => x.CultureName = interfaceLanguage.Name);
            InterfaceLanguageChanged?.Invoke(this, interfaceLanguage);
        }

        public async Task SaveIpRotatorIsEnabled(bool isEnabled)
        {
            await dataStorage.Save(x => x.IsIpRotatorEnabled = isEnabled);
            IpRotatorChanged?.Invoke(this, isEnabled);
        }

        /// <summary>
        /// The save and the read-back happen under the lock. The event carries the combined
        /// MaliciousNetworkDetectionSettings read after the save, not the single flag that changed.
        /// </summary>
        public async Task SaveIsAlertMaliciousNetworkDetection(bool isAlert)
        {
            using (await asyncLock.LockAsync())
            {
                await dataStorage.Save(x => x.IsAlertMaliciousNetworkDetection = isAlert);
                var setting = await dataStorage.GetUserSettings();
                MaliciousNetworkDetectionSettingChanged?.Invoke(this, setting.MaliciousNetworkDetectionSettings);
            }
        }

        /// <summary>
        /// Same pattern as the alert flag: save under the lock, read the settings back, and
        /// announce the combined detection settings.
        /// </summary>
        public async Task SaveIsBlockMaliciousNetworkDetection(bool isBlock)
        {
            using (await asyncLock.LockAsync())
            {
                await dataStorage.Save(x => x.IsBlockMaliciousNetworkDetection = isBlock);
                var setting = await dataStorage.GetUserSettings();
                MaliciousNetworkDetectionSettingChanged?.Invoke(this, setting.MaliciousNetworkDetectionSettings);
            }
        }

        /// <summary>
        /// The reminder is an Option, so an empty reminder is saved and announced exactly like a
        /// present one.
        /// </summary>
        public async Task SaveAntivirusReminder(Option<AntivirusReminder> antivirusReminder)
        {
            await dataStorage.Save(x => x.AntivirusReminder = antivirusReminder);
            AntivirusReminderChanged?.Invoke(this, antivirusReminder);
        }

        /// <summary>
        /// Read without the lock. SaveRecentLocation and RemoveDedicatedIpLocations build their new
        /// lists from the list returned here.
        /// </summary>
        public async Task<List<Location>> GetRecentLocations()
        {
            var settings = await dataStorage.GetUserSettings();
            return settings.RecentLocations;
        }

        /// <summary>
        /// Read without the lock; returns whatever SaveAutoConnectLocation last stored, which is
        /// OptimalLocation.From of its argument.
        /// </summary>
        public async Task<Location> GetAutoConnectLocation()
        {
            var settings = await dataStorage.GetUserSettings();
            return settings.AutoConnectLocation;
        }

        /// <summary>
        /// The read, the ReferralLink.Save call and the write all happen under the lock, so the
        /// click data is applied to the settings as loaded at that moment.
        /// </summary>
        public async Task SavePurchaseTrackingClickIds(ReferralLinkClickData referralLinkClickData)
        {
            using (await asyncLock.LockAsync())
            {
                var setting = await dataStorage.GetUserSettings();
                setting.ReferralLink.Save(referralLinkClickData);
                await dataStorage.Save(setting);
            }
        }

        /// <summary>
        /// Returns the stored Option unchanged; callers must check HasValue before reading Value,
        /// as RemoveDedicatedIpLocations does.
        /// </summary>
        public async Task<Option<Location>> GetPreferredLocation()
        {
            var settings = await dataStorage.GetUserSettings();
            return settings.PreferredLocation;
        }

        /// <summary>
        /// Every recent-locations write in this class ends here. It replaces the stored list with
        /// the given one and raises RecentLocationsChanged with it, both while the lock is held.
        /// </summary>
        private async Task SaveRecentLocations(List<Location> recentLocations)
        {
            using (await asyncLock.LockAsync())
            {
                UserSettings settings = await dataStorage.GetUserSettings();

                settings.RecentLocations = recentLocations;

                await dataStorage.Save(settings);

                RecentLocationsChanged?.Invoke(this, recentLocations);
            }
        }
    }
}
