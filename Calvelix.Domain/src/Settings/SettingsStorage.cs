/*
 * Stores the app's user settings and antivirus settings through an injected storage, and tells
 * subscribers about changes through events. Every write goes through the private Save or
 * SaveAntivirusSettings helpers. Each helper holds one per-instance async lock while it loads the
 * current settings object, applies a change supplied by the caller and stores the object again.
 * Reads call the storage directly and do not take the lock. Most public Save methods raise their
 * event only after the write ends, while InvokeInitialChangedEvents replays stored values without
 * writing. The dedicated IP helpers keep the dedicated IP list, recent, auto-connect and preferred
 * locations pointing at one entry, and dark mode and language are also copied to a registry
 * repository as a best-effort extra.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Events.EventArguments;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using Calvelix.Domain.Window;
using Calvelix.Persistence.Contracts;
using Calvelix.ServiceContracts.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings
{
    /// <summary>
    /// One instance backs many narrow interfaces, so all of them share the same lock and the same
    /// event subscribers. A value saved through one interface is seen by readers of another
    /// interface on their next read, because every getter loads the settings from storage again.
    /// </summary>
    public class SettingsStorage : ISettingsStorage, IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings, IRestrictedModeSettings, IMultiHopSettings, IExperimentStorage, IAcsSupportStorage, IAutoConnectStorage, IConnectionAutoRecoveryStorage, ISplitTunnelingStorage, IDeviceInformation
    {
        /// <summary>
        /// Used only by TrySaveRegistrySetting, to record registry failures that are otherwise
        /// swallowed.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Secondary store for dark mode and culture name only; a failure there is logged and never
        /// undoes or blocks the main save.
        /// </summary>
        private readonly IUserSettingsRegistryRepository _registrySettingsRepository;
        /// <summary>
        /// Serializes the load-change-store cycles of this instance so that two concurrent writes
        /// cannot both load the same old object. For example, two parallel
        /// IncreaseTotalConnectionCount calls starting at 10 end at 12, not 11. Getters, and the
        /// list edits that read before calling Save, run outside the lock.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();
        /// <summary>
        /// Primary store; nothing is cached here, and each getter and each Save call loads the
        /// settings again.
        /// </summary>
        private readonly IUserSettingsStorage _settingsStorage;

        /// <summary>
        /// Neither dependency is checked for null, so a null argument only fails on first use.
        /// </summary>
        public SettingsStorage(IUserSettingsStorage settingsStorage, IUserSettingsRegistryRepository registrySettingsRepository)
        {
            _settingsStorage = settingsStorage;
            _registrySettingsRepository = registrySettingsRepository;
        }

        #region Events

        /// <summary>
        /// Events are raised synchronously through ?.Invoke on the thread that resumes after the
        /// awaited save. A handler exception therefore propagates into the calling method, and in
        /// most Save methods the value is already stored by then.
        /// </summary>
        public event EventHandler<Option<AntivirusReminder>> AntivirusReminderChanged;
        public event EventHandler<bool> AppSplitTunnelStatusChanged;
        public event EventHandler<Location> AutoConnectLocationChanged;
        public event EventHandler<AutoConnectStatusEventArgs> AutoConnectStatusChanged;
        public event EventHandler<bool> CleanWebChanged;
        public event EventHandler<bool> CrashReportingChanged;
        public event EventHandler<bool> DarkModeChanged;
        public event EventHandler<List<Experiment>> ExperimentHeadersChanged;
        public event EventHandler<List<FavoriteLocationMetadata>> FavoriteLocationsChanged;
        public event EventHandler<bool> IpRotatingChanged;
        public event EventHandler<CultureInfo> LanguageChanged;
        public event EventHandler<bool> LocalNetworkAvailabilityChanged;
        public event EventHandler<MaliciousNetworkDetectionSettings> MaliciousNetworkDetectionSettingsChanged;
        public event EventHandler<OptimalLocationType> OptimalLocationTypeChanged;
        public event EventHandler<Location> PreferredLocationChanged;
        public event EventHandler<List<Location>> RecentLocationsUpdated;
        public event EventHandler<int> ReferralLinkCopied;
        public event EventHandler<bool> RestrictedModeChange;
        public event EventHandler<bool> ReverseAppSplitTunnelStatusChanged;
        public event EventHandler<List<UserApplication>> ReverseSplitTunneledAppsChanged;
        public event EventHandler<List<UserApplication>> SplitTunneledAppsChanged;
        public event EventHandler<List<string>> SplitTunneledWebsitesChanged;
        public event EventHandler<int> TicketsSentNumberChanged;
        public event EventHandler<List<string>> TrustedNetworksChanged;
        public event EventHandler<VpnProtocol> VpnProtocolChanged;
        public event EventHandler<bool> WebsitesSplitTunnelStatusChanged;
        #endregion
        
        /// <summary>
        /// Handed to the storage only when a token is read, in GetAuthToken and
        /// GetRenewTokenForSyncPurposes; it stays null until a caller assigns it.
        /// </summary>
        public Action FetchTokenFromDatabaseError { get; set; }
        
        /// <summary>
        /// Changes the antivirus settings record rather than the user settings, but under the same
        /// lock that guards user-settings writes.
        /// </summary>
        public async Task UpdateAcsSupportResult(bool isSupported)
        {
            await SaveAntivirusSettings(s => s.WasAcsSupported = isSupported);
        }

        /// <summary>
        /// The nullable flag is returned exactly as stored, so callers must handle null as well as
        /// true and false.
        /// </summary>
        public async Task<bool?> GetAcsSupportResult()
        {
            var settings = await _settingsStorage.GetAntivirusSettings();
            return settings.WasAcsSupported;
        }

        /// <summary>
        /// The event is raised only after the write and carries both the new flag and
        /// shouldConnectImmediately, which is true unless the caller passes false.
        /// </summary>
        public async Task SaveAutoConnectEnabled(bool autoConnectEnabled, bool shouldConnectImmediately = true)
        {
            await Save(settings => settings.AutoConnectEnabled = autoConnectEnabled);
            AutoConnectStatusChanged?.Invoke(this, new AutoConnectStatusEventArgs(autoConnectEnabled, shouldConnectImmediately));
        }

        public async Task<bool> IsAutoRecoveryEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsAutoRecoveryEnabled;
        }

        /// <summary>
        /// Both fields are set in a single Save, so they are stored together. Passing null details
        /// clears them, which makes later UpdateAutoRecoveryShutdownDetails calls do nothing.
        /// </summary>
        public async Task UpdateAutoRecoveryStatus(bool shouldRecover, ConnectionAutoRecoveryDetails autoRecoveryDetails)
        {
            await Save(settings =>
            {
                settings.IsAutoRecoveryEnabled = shouldRecover;
                settings.ConnectionAutoRecoveryDetails = autoRecoveryDetails;
            });
        }

        public async Task<ConnectionAutoRecoveryDetails> GetAutoRecoveryDetails()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.ConnectionAutoRecoveryDetails;
        }    
        
        public async Task UpdateAutoRecoveryShutdownDetails(DateTimeOffset shutDownAt)
        {
            await Save(settings =>
            {
                // With no stored details there is nothing to attach a shutdown time to, so the
                // time is dropped. The settings are still written back unchanged.
                if (settings.ConnectionAutoRecoveryDetails is null)
                {
                    return;
                }
                
                // The with expression builds a copy that differs only in ShutDownAt; the other
                // recovery details stay as they were.
                settings.ConnectionAutoRecoveryDetails = settings.ConnectionAutoRecoveryDetails with { ShutDownAt = shutDownAt };
            });
        }

        public async Task SaveDedicatedIpLocation(Location? location)
        {
            // The stored list holds at most one dedicated IP location. A location replaces it with
            // a one-item list, and null stores an empty list, which clears it.
            var locations = location is null ? new List<Location>() : new List<Location> { location };
            await Save(settings => { settings.DedicatedIpLocations = locations; });
        }

        public async Task<List<Location>> GetDedicatedIpLocations(IEnumerable<int?> dedicatedIpIds)
        {
            var settings = await _settingsStorage.GetUserSettings();
            var locations = settings.DedicatedIpLocations;
            // A location is kept when its id is in dedicatedIpIds, using default equality on int?.
            // With ids [5, null], entries with id 5 and entries whose id is null are both kept. A
            // null dedicatedIpIds gives null from ?.Contains, which is not == true, so the result
            // is empty.
            return locations.Where(x => dedicatedIpIds?.Contains(x?.DedicatedIpId) == true).ToList();
        }

        /// <summary>
        /// Runs several separate Save calls in order: clear the dedicated IP list, filter recent
        /// locations, then fall back to the fastest optimal location for auto-connect and preferred
        /// location if they used the removed id. Each step is its own locked write, not one atomic
        /// change.
        /// </summary>
        public async Task RemoveDedicatedIpLocations(int dedicatedIpId)
        {
            // Clears the whole dedicated IP list whatever id is passed; the list never holds more
            // than one entry, because both writers store at most one.
            await SaveDedicatedIpLocation(null);
            
            var recentLocations = await GetRecentLocations();
            // With id 3 and recent locations [A(3), B(null), C(3)], only [B] remains. Entries with
            // a null id are never removed here, because null != 3 is true.
            var updatedLocations = recentLocations.Where(x => x.DedicatedIpId != dedicatedIpId).ToList();
            await SaveRecentLocations(updatedLocations);
            
            var autoConnectLocation = await GetAutoConnectLocation();
            // A null auto-connect location gives null from ?. here, so it never matches and is
            // left untouched.
            if(autoConnectLocation?.DedicatedIpId == dedicatedIpId)
            {
                var optimalLocation = new OptimalLocation(OptimalLocationType.Fastest);  
                await SaveAutoConnectLocation(optimalLocation);                 
                AutoConnectLocationChanged?.Invoke(this, optimalLocation);
            }
            
            var preferredLocation = await GetPreferredLocation();
            // The optimal type is saved before the preferred location, so
            // OptimalLocationTypeChanged reaches subscribers before PreferredLocationChanged.
            if (preferredLocation.HasValue && preferredLocation.Value.DedicatedIpId == dedicatedIpId)
            {
                var optimalLocation = new OptimalLocation(OptimalLocationType.Fastest);
                await SaveOptimalLocationType(OptimalLocationType.Fastest);
                await SavePreferredLocation(optimalLocation);
            }
        }

        /// <summary>
        /// Returns false when the experiment is absent, and true only when it exists and is not the
        /// B variant. Names are matched ordinally, so case must match exactly, and Find uses the
        /// first match if names repeat.
        /// </summary>
        public async Task<bool> GetDedicatedIpLocationSyncRequired()
        {
            var settings = await _settingsStorage.GetUserSettings();
            var experiment = settings.ExperimentsList.Find(x => x.ExperimentName.Equals(ExperimentNames.FeatureSyncDedicatedIp, StringComparison.Ordinal));
            return experiment != null && !experiment.IsBVariant();
        }
        
        public async Task<bool> GetIsDedicatedIpSensitiveStorageMigrated()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsDedicatedIpSensitiveStorageMigrated;
        }
        
        public async Task SetIsDedicatedIpSensitiveStorageMigrated(bool isMigrated)
        {
            await Save(settings => { settings.IsDedicatedIpSensitiveStorageMigrated = isMigrated; });            
        }

        /// <summary>
        /// Every change is keyed off the id of the first stored dedicated IP location. If none is
        /// stored, the method returns without any write or event.
        /// </summary>
        public async Task UpdateDedicatedIpLocations(Location updatedDedicatedIpLocation)
        {
            var locationToUpdate = await GetDedicatedIpLocation();
            if (locationToUpdate == null)
            {
                return;
            }

            // For example, with stored id 12, each recent, auto-connect or preferred location
            // carrying id 12 is swapped for updatedDedicatedIpLocation, and entries with other ids
            // are kept.
            var existingDedicatedIpId = locationToUpdate.DedicatedIpId;
            var updatedRecentLocations = await GetUpdatedRecentLocations(updatedDedicatedIpLocation, existingDedicatedIpId);
            var updatedAutoConnectLocation = await GetUpdatedAutoConnectLocation(updatedDedicatedIpLocation, existingDedicatedIpId);
            var updatedPreferredLocation = await GetUpdatedPreferredLocation(updatedDedicatedIpLocation, existingDedicatedIpId);

            // All three targets are computed first and then written in one Save, so the dedicated
            // IP list, recent locations, auto-connect and preferred location are stored together.
            await SaveLocations(updatedDedicatedIpLocation, updatedAutoConnectLocation, updatedPreferredLocation, updatedRecentLocations);
            // Recent locations are announced by reloading after the write. The preferred location
            // changes on this path without a PreferredLocationChanged event.
            await InvokeRecentLocationsChangedEvent();
        }

        public async Task<Experiment?> GetExperiment(string experimentName)
        {
            var experiments = await this.GetExperiments();
            // Uses ordinal string equality and the first match, and returns null when no
            // experiment has that name.
            return experiments.FirstOrDefault(x => x.ExperimentName == experimentName);
        }

        public async Task UpdateMaliciousNetworkDetectionSettings(bool isLocalNetworkEnabled, bool isInvisibleToLanToggleVisible, bool isMaliciousLocalNetworkDetectionEnabled)
        {
            // The whole change, including both event raises, runs inside the locked Save before
            // the settings are stored. Handlers therefore see the new values before they are
            // persisted, and they run while the lock is held.
            await Save(settings =>
            {
                var maliciousNetworkSettings = settings.MaliciousNetworkDetectionSettings;
                // A missing settings object and a false flag are treated the same way. The
                // incoming network availability overwrites the stored one unless the user has set
                // it through SaveIsLocalNetworkAvailable.
                if (maliciousNetworkSettings?.IsUserChangedInvisibleToLan != true)
                {
                    settings.IsLocalNetworkEnabled = isLocalNetworkEnabled;
                    LocalNetworkAvailabilityChanged?.Invoke(this, isLocalNetworkEnabled);
                }
                
                // A fresh object replaces the stored one, but the user-changed flag carries over,
                // defaulting to false when nothing was stored.
                var updatedSettings = new MaliciousNetworkDetectionSettings
                {
                    IsMaliciousLocalNetworkDetectionEnabled = isMaliciousLocalNetworkDetectionEnabled,
                    IsInvisibleToLanToggleVisible = isInvisibleToLanToggleVisible,
                    IsUserChangedInvisibleToLan = maliciousNetworkSettings?.IsUserChangedInvisibleToLan ?? false,
                };
                
                settings.MaliciousNetworkDetectionSettings = updatedSettings;
                MaliciousNetworkDetectionSettingsChanged?.Invoke(this, updatedSettings);
            });
        }

        public async Task<MaliciousNetworkDetectionSettings> GetMaliciousNetworkDetectionSettings() 
        {
            var settings = await _settingsStorage.GetUserSettings();
            // When nothing is stored, a default instance is returned but not saved, so each call
            // builds a new one.
            return settings.MaliciousNetworkDetectionSettings ?? new MaliciousNetworkDetectionSettings();
        }

        public async Task<bool> GetIsLocalNetworkEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsLocalNetworkEnabled;
        }

        public async Task SaveIsLocalNetworkAvailable(bool isAvailable)
        {
            await Save(settings => 
            { 
                // Records that the user chose the value, so
                // UpdateMaliciousNetworkDetectionSettings stops overriding it. If no detection
                // settings exist yet, the mark is not recorded and the next update call still
                // overwrites IsLocalNetworkEnabled.
                if (settings.MaliciousNetworkDetectionSettings != null)
                {
                    settings.MaliciousNetworkDetectionSettings.IsUserChangedInvisibleToLan = true;
                }
                settings.IsLocalNetworkEnabled = isAvailable; 
            });
            
            // Raised after the write, unlike the same event in
            // UpdateMaliciousNetworkDetectionSettings, which fires inside the lock.
            LocalNetworkAvailabilityChanged?.Invoke(this, isAvailable);
        }

        public async Task SaveIsMultiHopInitialized()
        {
            // Only ever sets the flag to true; this class has no way to reset it.
            await Save(settings => { settings.IsMultiHopInitialized = true; });
        }

        public async Task<bool> GetIsMultiHopInitialized()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsMultiHopInitialized;
        }
        
        public async Task<DateTime> GetPauseOnDisconnectShowDate()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.PauseOnDisconnectShowDate;
        }
        
        public async Task SavePauseOnDisconnectShowDate(DateTime latestPauseOnDisconnectShownDate)
        {
            await Save(settings => { settings.PauseOnDisconnectShowDate = latestPauseOnDisconnectShownDate; });
        }

        public async Task SaveIsPauseOnDisconnectShown(bool isPauseOnDisconnectShown)
        {
            await Save(settings => { settings.IsPauseOnDisconnectShown = isPauseOnDisconnectShown; });
        }

        public async Task<bool> GetIsPauseOnDisconnectShown()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsPauseOnDisconnectShown;
        }

        public async Task SaveAlternativeIpAddresses(List<string> alternativeIps)
        {
            // The list is stored as passed, and a null argument is stored as null.
            await Save(settings => { settings.AlternativeIps = alternativeIps; });
        }

        public async Task SaveNoBordersModeEnabled(bool isEnabled)
        {
            // The toggle is stored as RestrictionModeCheckEnabled and announced through
            // RestrictedModeChange after the write.
            await Save(settings => { settings.RestrictionModeCheckEnabled = isEnabled; });
            RestrictedModeChange?.Invoke(this, isEnabled);
        }

        public async Task<List<string>> GetAlternativeIps()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AlternativeIps;
        }

        public async Task<bool> GetIsRestrictionModeCheckEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.RestrictionModeCheckEnabled;
        }
 
        public async Task<AvailableDomain> GetAvailableDomain()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AvailableDomain;
        }

        public async Task SetAvailableDomain(AvailableDomain availableDomain)
        {
            await Save(settings => { settings.AvailableDomain = availableDomain; });
        }

        /// <summary>
        /// Replays stored values from one read to every subscriber, in a fixed order, without
        /// writing anything. Subscribers attached after this call get no replay.
        /// </summary>
        public async Task InvokeInitialChangedEvents()
        {
            var settings = await _settingsStorage.GetUserSettings();
            VpnProtocolChanged?.Invoke(this, settings.VpnProtocolType);
            TrustedNetworksChanged?.Invoke(this, settings.TrustedNetworks);
            RestrictedModeChange?.Invoke(this, settings.RestrictionModeCheckEnabled);
            AppSplitTunnelStatusChanged?.Invoke(this, settings.SplitTunneling);
            SplitTunneledAppsChanged?.Invoke(this, settings.Applications);
            ReverseAppSplitTunnelStatusChanged?.Invoke(this, settings.ReverseAppSplitTunnelingEnabled);
            ReverseSplitTunneledAppsChanged?.Invoke(this, settings.ReverseApplications);
            SplitTunneledWebsitesChanged?.Invoke(this, settings.Websites);
            CleanWebChanged?.Invoke(this, settings.CleanWebEnabled);
            // On replay, shouldConnectImmediately is always true, whatever was passed to the last
            // SaveAutoConnectEnabled call.
            AutoConnectStatusChanged?.Invoke(this, new AutoConnectStatusEventArgs(settings.AutoConnectEnabled, true));
            // The auto-connect location is passed as stored and may be null.
            AutoConnectLocationChanged?.Invoke(this, settings.AutoConnectLocation);
            TicketsSentNumberChanged?.Invoke(this, settings.TotalTicketsSent);
            DarkModeChanged?.Invoke(this, settings.IsDarkMode);
            ReferralLinkCopied?.Invoke(this, settings.TotalTimesReferralLinkCopied);
            OptimalLocationTypeChanged?.Invoke(this, settings.OptimalLocationType);
            CrashReportingChanged?.Invoke(this, settings.SendCrashReports);
            ExperimentHeadersChanged?.Invoke(this, settings.ExperimentsList);
            LocalNetworkAvailabilityChanged?.Invoke(this, settings.IsLocalNetworkEnabled);
            // Throws CultureNotFoundException for an unknown culture name; a null name falls back
            // to the invariant culture, as GetCultureName does.
            LanguageChanged?.Invoke(this, new CultureInfo(settings.CultureName ?? string.Empty));
            IpRotatingChanged?.Invoke(this, settings.IsIpRotatorEnabled);
            AntivirusReminderChanged?.Invoke(this, settings.AntivirusReminder);
            // Passed as stored and possibly null, unlike GetMaliciousNetworkDetectionSettings,
            // which substitutes a default. The preferred location on the next line is also passed
            // as stored.
            MaliciousNetworkDetectionSettingsChanged?.Invoke(this, settings.MaliciousNetworkDetectionSettings);
            PreferredLocationChanged?.Invoke(this, settings.PreferredLocation);
        }

        /// <summary>
        /// The main store is written first, then the registry copy, then the event. Because
        /// registry errors are only logged, subscribers are told even when the registry write
        /// fails.
        /// </summary>
        public async Task SaveDarkMode(bool isDarkMode)
        {
            await Save(settings => settings.IsDarkMode = isDarkMode);
            TrySaveRegistrySetting(r => r.SaveDarkMode(isDarkMode));
            DarkModeChanged?.Invoke(this, isDarkMode);
        }

        public async Task SaveOsAutoStart(bool osAutoStart)
        {
            await Save(settings => settings.OsAutoStart = osAutoStart);
        }

        public async Task SaveSendCrashReports(bool sendCrashReports)
        {
            await Save(settings => settings.SendCrashReports = sendCrashReports);
            CrashReportingChanged?.Invoke(this, sendCrashReports);
        }

        public async Task SaveVpnProtocol(VpnProtocol vpnProtocol)
        {
            // The event value is read back from the settings object returned by Save, which is the
            // object that was stored.
            var settings = await Save(settings => { settings.VpnProtocolType = vpnProtocol; });
            VpnProtocolChanged?.Invoke(this, settings.VpnProtocolType);
        }

        public async Task SaveStartMinimized(bool startMinimized)
        {
            await Save(settings => { settings.StartMinimized = startMinimized; });
        }

        public async Task SaveKillSwitchNotificationsEnabled(bool killSwitchNotificationsEnabled)
        {
            await Save(s => s.IsKillSwitchNotificationsEnabled = killSwitchNotificationsEnabled);
        }

        public async Task SaveIsWindowMaximized(bool isWindowMaximized)
        {
            await Save(settings => { settings.IsWindowMaximized = isWindowMaximized; });
        }

        public async Task SaveWindowSize(double width, double height)
        {
            // The window size is stored in the same Coordinates type as the position, with width
            // and height in place of x and y.
            await Save(settings => { settings.InitialWindowSize = new Coordinates(width, height); });
        }

        public async Task SaveWindowPosition(double x, double y)
        {
            await Save(settings => { settings.InitialWindowPosition = new Coordinates(x, y); });
        }

        public async Task SaveAutoConnectLocation(Location autoConnectLocation)
        {
            // Raised only after the write, so a handler reading settings sees the new location.
            await Save(settings => { settings.AutoConnectLocation = autoConnectLocation; });
            AutoConnectLocationChanged?.Invoke(this, autoConnectLocation);
        }

        public async Task SavePreferredLocation(Location preferredLocation)
        {
            await Save(settings => { settings.PreferredLocation = preferredLocation; });
            PreferredLocationChanged?.Invoke(this, preferredLocation);
        }

        /// <summary>
        /// The list is loaded and checked outside the lock and then assigned inside Save. A
        /// duplicate SSID returns early with no save and no event. Contains is case-sensitive, so
        /// two SSIDs that differ only in case are kept as separate entries.
        /// </summary>
        public async Task AddToTrustedNetworks(string ssid)
        {
            var settings = await _settingsStorage.GetUserSettings();
            var trusted = settings.TrustedNetworks;

            if (trusted.Contains(ssid))
            {
                return;
            }

            trusted.Add(ssid);

            await Save(settings => settings.TrustedNetworks = trusted);

            TrustedNetworksChanged?.Invoke(this, trusted);
        }

        /// <summary>
        /// The save and the event both happen even when the SSID was not in the list, and Remove
        /// deletes only the first occurrence.
        /// </summary>
        public async Task RemoveFromTrustedNetworks(string ssid)
        {
            var settings = await _settingsStorage.GetUserSettings();
            var trusted = settings.TrustedNetworks;

            trusted.Remove(ssid);

            await Save(settings => settings.TrustedNetworks = trusted);

            TrustedNetworksChanged?.Invoke(this, trusted);
        }

        public async Task SaveCleanWeb(bool cleanWebEnabled)
        {
            await Save(settings => { settings.CleanWebEnabled = cleanWebEnabled; });
            CleanWebChanged?.Invoke(this, cleanWebEnabled);
        }

        public async Task SaveLastLocation(Location lastLocation)
        {
            // The change itself is delegated to the location's SaveAsLastUsedLocation. The event
            // then sends the RecentLocations list from the settings object that was just stored.
            var settings = await Save(lastLocation.SaveAsLastUsedLocation);
            RecentLocationsUpdated?.Invoke(this, settings.RecentLocations);
        }

        /// <summary>
        /// A favorite is unique by its guid and isCity pair, so the same guid can be stored twice:
        /// once as a city and once as another location. A pair that already exists causes no save
        /// and no event.
        /// </summary>
        public async Task SaveFavoriteLocation(Guid id, bool isCity = true)
        {
            var settings = await _settingsStorage.GetUserSettings();
            var favorites = settings.FavoriteLocations;

            if (favorites.Any(x => x.LocationGuid.Equals(id) && x.IsCity == isCity))
            {
                return;
            }

            favorites.Add(new FavoriteLocationMetadata(id, isCity));

            await Save(settings => settings.FavoriteLocations = favorites);
            FavoriteLocationsChanged?.Invoke(this, favorites);
        }

        /// <summary>
        /// Each id is removed with isCity false, so city favorites with these ids stay. Each
        /// removal is its own Save and event, so three removed ids give three writes and three
        /// FavoriteLocationsChanged events.
        /// </summary>
        public async Task DeleteFavoriteLocation(List<Guid> ids)
        {
            foreach (var id in ids)
            {
                await DeleteFavoriteLocation(id, false);
            }
        }

        public async Task DeleteFavoriteLocation(Guid id, bool isCity = true)
        {
            var settings = await _settingsStorage.GetUserSettings();
            var favorites = settings.FavoriteLocations;
            // Only the first entry matching both guid and isCity is removed; an absent pair leaves
            // the list unsaved and raises no event.
            var toRemove = favorites.FirstOrDefault(x => x.LocationGuid.Equals(id) && x.IsCity == isCity);

            if (toRemove == null)
            {
                return;
            }

            favorites.Remove(toRemove);

            await Save(settings => settings.FavoriteLocations = favorites);
            FavoriteLocationsChanged?.Invoke(this, favorites);
        }

        public async Task SaveFeedbackEntries(List<FeedbackEntry> delays)
        {
            await Save(settings => settings.FeedbackEntries = delays);
        }

        /// <summary>
        /// Raises the status first and then the application list, which is reloaded after the
        /// write, so subscribers get both even though only the flag changed.
        /// </summary>
        public async Task SaveAppSplitTunnelingEnabled(bool splitTunnelingEnabled)
        {
            await Save(settings => { settings.SplitTunneling = splitTunnelingEnabled; });
            AppSplitTunnelStatusChanged?.Invoke(this, splitTunnelingEnabled);
            SplitTunneledAppsChanged?.Invoke(this, await GetSplitTunnelingApplications());
        }
        
        /// <summary>
        /// Same sequence as the normal app split tunneling: status event first, then the reloaded
        /// reverse list.
        /// </summary>
        public async Task SaveReverseAppSplitTunnelingEnabled(bool splitTunnelingEnabled)
        {
            await Save(settings => { settings.ReverseAppSplitTunnelingEnabled = splitTunnelingEnabled; });
            ReverseAppSplitTunnelStatusChanged?.Invoke(this, splitTunnelingEnabled);
            ReverseSplitTunneledAppsChanged?.Invoke(this, await GetReverseSplitTunnelingApplications());
        }

        public async Task SaveIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled)
        {
            await Save(settings => { settings.IpSplitTunneling = ipSplitTunnelingEnabled; });
            WebsitesSplitTunnelStatusChanged?.Invoke(this, ipSplitTunnelingEnabled);
        }

        public async Task SaveSplitTunnelingApps(List<UserApplication> applications)
        {
            await Save(settings => { settings.Applications = applications; });
            SplitTunneledAppsChanged?.Invoke(this, applications);
        }

        public async Task SaveReverseSplitTunnelingApps(List<UserApplication> applications)
        {
            await Save(settings => { settings.ReverseApplications = applications; });
            ReverseSplitTunneledAppsChanged?.Invoke(this, applications);
        }

        public async Task SaveSplitTunnelingWebsites(List<string> domains)
        {
            await Save(settings => { settings.Websites = domains; });
            SplitTunneledWebsitesChanged?.Invoke(this, domains);
        }

        public async Task SaveAuthToken(string authToken)
        {
            await Save(settings => settings.AuthenticationToken = authToken);
        }

        /// <summary>
        /// The renewal and authentication tokens are set in one write, so they are stored as a
        /// pair.
        /// </summary>
        public async Task SaveTokens(Tokens tokens)
        {
            await Save(settings =>
            {
                settings.RenewToken = tokens.RenewalToken;
                settings.AuthenticationToken = tokens.AuthenticationToken;
            });
        }

        public async Task SaveUser(User user)
        {
            await Save(settings => settings.User = user);
        }

        /// <summary>
        /// The name is saved and copied to the registry before the CultureInfo is built. An unknown
        /// name throws CultureNotFoundException and a null name throws ArgumentNullException after
        /// both stores already hold it, and LanguageChanged is then not raised.
        /// </summary>
        public async Task SaveCultureName(string culture)
        {
            await Save(settings => settings.CultureName = culture);
            TrySaveRegistrySetting(r => r.SaveCultureName(culture));
            LanguageChanged?.Invoke(this, new CultureInfo(culture));
        }

        public async Task SaveExperiments(List<Experiment> experiments)
        {
            await Save(settings => settings.ExperimentsList = experiments);
            // Subscribers get the list reloaded from storage after the write, not the argument
            // itself.
            ExperimentHeadersChanged?.Invoke(this, await GetExperiments());
        }

        public async Task SaveUpdateAvailable(bool isAvailable)
        {
            await Save(settings => { settings.IsUpdateAvailable = isAvailable; });
        }

        public async Task SaveOptimalLocationType(OptimalLocationType optimalLocationType)
        {
            await Save(settings => { settings.OptimalLocationType = optimalLocationType; });
            OptimalLocationTypeChanged?.Invoke(this, optimalLocationType);
        }

        public async Task GenerateNewUpdateLevel()
        {
            // Random.Next(0, 100) gives a value from 0 to 99, since the upper bound is excluded. A
            // new Random is built on each call.
            await Save(settings => settings.UserUpdateLevel = new Random().Next(0, 100));
        }

        public async Task SaveTrayPopUpSettings(TrayPopUpSettings trayPopUpSettings)
        {
            await Save(settings => settings.TrayPopUpSettings = trayPopUpSettings);
        }

        public async Task SaveManualLocation(ManualLocation manualLocation)
        {
            // The change is delegated to ManualLocation.SaveLastManualLocation under the same
            // lock.
            await Save(manualLocation.SaveLastManualLocation);
        }

        public async Task SaveWireguardKeyPair(KeyPair pair)
        {
            await Save(settings => settings.WireguardKeyPair = pair);
        }

        public async Task<int> IncreaseRatingDisplayCounter()
        {
            // Returns the stored value after the increment: a counter at 3 comes back as 4. The
            // read uses the settings object returned by Save.
            var settings = await Save(settings => settings.RatingDisplayCounter++);
            return settings.RatingDisplayCounter;
        }

        public async Task ResetRatingDisplayCounter()
        {
            await Save(settings => settings.RatingDisplayCounter = 0);
        }

        public async Task IncreaseTotalConnectionCount()
        {
            await Save(settings => settings.TotalConnectionCount++);
        }

        public async Task IncreaseTotalDisconnectCount()
        {
            await Save(settings => settings.TotalDisconnectCount++);
        }

        public async Task IncreaseTotalSessionsCount()
        {
            await Save(settings => settings.TotalSessionsCount++);
        }

        public async Task<int> GetTotalConnectionCount()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.TotalConnectionCount;
        }

        public async Task IncreaseTimesReferralLinkCopied()
        {
            var times = 0;
            await Save(settings =>
            {
                // The prefix increment hands back the new value inside the lock, so a count of 4
                // stores 5 and the event carries 5. The event is raised after the write completes.
                times = ++settings.TotalTimesReferralLinkCopied;
            });
            ReferralLinkCopied?.Invoke(this, times);
        }

        public async Task IncreaseTimesTicketsSent()
        {
            var times = 0;
            await Save(settings =>
            {
                // Same pattern as the referral counter: times receives the incremented total, and
                // it is announced after the save.
                times = ++settings.TotalTicketsSent;
            });
            TicketsSentNumberChanged?.Invoke(this, times);
        }

        public async Task SaveIsLanguagesRemovalShown(bool isShown)
        {
            await Save(settings => settings.IsLanguagesRemovalShown = isShown);
        }

        public async Task SaveWasKillSwitchExplained()
        {
            await Save(settings => settings.WasKillSwitchExplained = true);
        }

        public async Task SaveWasOnboarded()
        {
            await Save(settings => settings.WasOnboarded = true);
        }

        public async Task SaveDeviceId(string deviceId)
        {
            await Save(settings => settings.DeviceId = deviceId);
        }
        
        public async Task SaveIsIpRotatorEnabled(bool isIpRotatorEnabled)
        {
            await Save(settings => settings.IsIpRotatorEnabled = isIpRotatorEnabled);
            IpRotatingChanged?.Invoke(this, isIpRotatorEnabled);
        }
        
        public async Task SaveIsIpRotatorInfoShown(bool isIpRotatorInfoShown)
        {
            await Save(settings => settings.IsIpRotatorInfoShown = isIpRotatorInfoShown);
        }

        public async Task SaveLastPaymentNotification(PaymentNotification paymentNotification)
        {
            await Save(settings => settings.LastPaymentNotification = paymentNotification);
        }

        public async Task SaveWasThreatsRemainingShown()
        {
            await Save(settings => settings.WasThreatsRemainingShown = true);
        }

        public async Task SaveWasNotifiedAntivirusUpdateNeeded(bool value)
        {
            await Save(settings => settings.WasNotifiedAntivirusUpdateNeeded = value);
        }

        public async Task SaveAntivirusReminder(AntivirusReminder antivirusReminder)
        {
            await Save(settings => settings.AntivirusReminder = antivirusReminder);
            AntivirusReminderChanged?.Invoke(this, antivirusReminder);
        }

        public async Task SaveWasNotifiedAboutRemainingAntivirusProductLeftovers(bool value)
        {
            await Save(settings => settings.WasNotifiedAboutRemainingAntivirusProductLeftovers = value);
        }

        public async Task SaveWasNotifiedAboutFailedWebcamProtectionInstallation(bool value)
        {
            await Save(settings => settings.WasNotifiedAboutFailedWebcamProtectionInstallation = value);
        }
        
        public async Task SaveAntivirusSetupFinishedAtTime(DateTime value)
        {
            await Save(settings => settings.AntivirusSetupFinishedAtTime = value);
        }

        public async Task SaveIsUnsecureNetworkWarningEnabled(bool isUnsecureNetworkWarningEnabled)
        {
            await Save(settings => settings.IsUnsecureNetworkWarningEnabled = isUnsecureNetworkWarningEnabled);
        }
        
        public async Task SaveRecentLocations(List<Location> locations)
        {
            await Save(settings => settings.RecentLocations = locations);
            RecentLocationsUpdated?.Invoke(this, locations);
        }

        public async Task SaveIsLocationSwitchWarningDisabled()
        {
            await Save(settings => settings.IsLocationSwitchWarningDisabled = true);
        }

        /// <summary>
        /// Clears the stored list in place and raises RecentLocationsUpdated inside the lock,
        /// before the write. Handlers therefore receive the same list object that is then stored,
        /// already empty.
        /// </summary>
        public async Task ClearRecentLocations()
        {
            await Save(settings =>
            {
                settings.RecentLocations.Clear();
                RecentLocationsUpdated?.Invoke(this, settings.RecentLocations);
            });
        }

        /// <summary>
        /// Clears the tokens, the user and the WireGuard key pair in one write. Every other
        /// setting, including device id and preferences, is kept.
        /// </summary>
        public async Task ClearUserData()
        {
            await Save(s =>
            {
                s.RenewToken = null;
                s.AuthenticationToken = null;
                s.User = null;
                s.WireguardKeyPair = null;
            });
        }

        public async Task<List<Location>> GetRecentLocations()
        {
            var s = await _settingsStorage.GetUserSettings();
            return s.RecentLocations;
        }

        public async Task<bool> GetIsDarkMode()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsDarkMode;
        }

        public async Task<List<FavoriteLocationMetadata>> GetFavoriteLocations()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.FavoriteLocations;
        }

        public async Task<VpnProtocol> GetVpnProtocol()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.VpnProtocolType;
        }

        public async Task<bool> GetStartMinimized()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.StartMinimized;
        }

        public async Task<bool> GetIsKillSwitchNotificationsEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsKillSwitchNotificationsEnabled;
        }

        public async Task<bool> GetIsStatusNotificationsEnabledLegacy()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsStatusNotificationsOn;
        }

        public async Task<bool> GetIsWindowMaximized()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsWindowMaximized;
        }

        public async Task<Coordinates> GetInitialWindowSize()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.InitialWindowSize;
        }

        public async Task<Coordinates> GetInitialWindowPosition()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.InitialWindowPosition;
        }

        public async Task<bool> GetOsAutoStart()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.OsAutoStart;
        }

        public async Task<bool> GetSendCrashReports()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.SendCrashReports;
        }

        public async Task<Location?> GetAutoConnectLocation()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AutoConnectLocation;
        }

        public async Task<Option<Location>> GetPreferredLocation()
        {
            var settings = await _settingsStorage.GetUserSettings();
            // A stored null becomes Option None, so callers test HasValue rather than null.
            return settings.PreferredLocation ?? Option<Location>.None;
        }

        public async Task<bool> GetAutoConnectEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AutoConnectEnabled;
        }

        public async Task<Option<Location>> GetLastOptimalLocation()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.LastOptimalLocation;
        }

        public async Task<Option<User>> GetUser()
        {
            var settings = await _settingsStorage.GetUserSettings();
            // A stored null user becomes None.
            return settings.User ?? Option<User>.None;
        }

        public async Task<List<string>> GetTrustedNetworks()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.TrustedNetworks;
        }

        public async Task<bool> GetCleanWeb()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.CleanWebEnabled;
        }

        public async Task<bool> GetAppSplitTunnelingEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.SplitTunneling;
        }
        
        public async Task<bool> GetReverseAppSplitTunnelingEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.ReverseAppSplitTunnelingEnabled;
        }

        public async Task<bool> GetIpSplitTunnelingEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IpSplitTunneling;
        }

        public async Task<List<UserApplication>> GetSplitTunnelingApplications()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.Applications;
        }

        public async Task<List<string>> GetSplitTunnelingWebsites()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.Websites;
        }

        public async Task<List<FeedbackEntry>> GetFeedbackEntries()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.FeedbackEntries;
        }

        public async Task<string> GetCultureName()
        {
            var settings = await _settingsStorage.GetUserSettings();
            // A stored null culture comes back as an empty string, which is the name of the
            // invariant culture.
            return settings.CultureName ?? string.Empty;
        }

        public async Task<string> GetUsersCountryIsoCode()
        {
            var settings = await _settingsStorage.GetUserSettings();
            // A stored null country code also becomes an empty string.
            return settings.UserCountryIsoCode ?? string.Empty;
        }

        public async Task SaveUserCountryIsoCode(string countryIsoCode)
        {
            await Save(settings => settings.UserCountryIsoCode = countryIsoCode);
        }

        public async Task<bool> GetUpdateAvailable()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsUpdateAvailable;
        }

        public async Task<Location?> GetLastLocation()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.LastLocation;
        }

        public async Task<bool> GetWasKillSwitchExplained()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasKillSwitchExplained;
        }

        public async Task<bool> GetWasOnboarded()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasOnboarded;
        }

        public async Task<string> GetDeviceId()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.DeviceId;
        }

        public async Task<OptimalLocationType> GetOptimalLocationType()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.OptimalLocationType;
        }

        public async Task<int> GetUpdateLevel()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.UserUpdateLevel;
        }

        public async Task<List<Experiment>> GetExperiments()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.ExperimentsList;
        }

        public async Task<TrayPopUpSettings> GetTrayPopUpSettings()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.TrayPopUpSettings;
        }

        public async Task<List<ManualLocation>> GetManualLocations()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.RecentManualLocations;
        }

        public async Task<KeyPair?> GetWireguardKeyPair()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WireguardKeyPair;
        }

        public async Task<bool> GetIsIpRotatorEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsIpRotatorEnabled;
        }

        public async Task<bool> GetIsIpRotatorInfoShown()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsIpRotatorInfoShown;
        }

        public async Task<bool> GetWasNotifiedAntivirusUpdateNeeded()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasNotifiedAntivirusUpdateNeeded;
        }
        
        public async Task<bool> GetWasThreatsRemainingShown()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasThreatsRemainingShown;
        }

        public async Task<PaymentNotification> GetLastPaymentNotification()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.LastPaymentNotification;
        }

        public async Task<Option<AntivirusReminder>> GetAntivirusReminder()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AntivirusReminder ?? Option<AntivirusReminder>.None;
        }

        public async Task<bool> GetWasNotifiedAboutRemainingAntivirusProductLeftovers()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasNotifiedAboutRemainingAntivirusProductLeftovers;
        }

        public async Task<bool> GetWasNotifiedAboutFailedWebcamProtectionInstallation()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.WasNotifiedAboutFailedWebcamProtectionInstallation;
        }

        public async Task<DateTime?> GetAntivirusSetupFinishedAtTime()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.AntivirusSetupFinishedAtTime;
        }

        public async Task<bool> GetIsUnsecureNetworkWarningEnabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsUnsecureNetworkWarningEnabled;
        }

        public async Task SaveKillSwitchOption(KillSwitchOptions killSwitchOption)
        {
            await Save(settings => settings.KillSwitchOption = killSwitchOption);
        }

        public async Task<bool> GetIsBetaMultiHopShowed()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsBetaMultiHopShown;
        }

        public async Task SaveIsBetaMultiHopShown(bool isBetaMultiHopShown)
        {
            await Save(settings => settings.IsBetaMultiHopShown = isBetaMultiHopShown);
        }

        public async Task<List<UserApplication>> GetReverseSplitTunnelingApplications()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.ReverseApplications;
        }

        public async Task<bool> GetIsLocationSwitchWarningDisabled()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.IsLocationSwitchWarningDisabled;
        }

        public async Task SaveUpdateDialogShownTime(DateTime latestUpdateDialogShownDate)
        {
            await Save(settings => { settings.LatestUpdateDialogShownDate = latestUpdateDialogShownDate; });
        }

        public async Task<DateTime> GetUpdateDialogShownTime()
        {
            var settings = await _settingsStorage.GetUserSettings();
            return settings.LatestUpdateDialogShownDate;
        }

        /// <summary>
        /// Passes the FetchTokenFromDatabaseError callback to the storage on this read. The token
        /// is wrapped in Some with no null check; the null-forgiving operator only affects
        /// nullability analysis and adds no check at run time.
        /// </summary>
        public async Task<Option<string>> GetAuthToken()
        {
            var settings = await _settingsStorage.GetUserSettings(FetchTokenFromDatabaseError);
            return Option<string>.Some(settings.AuthenticationToken!);
        }

        public async Task<Option<string>> GetRenewTokenForSyncPurposes()
        {
            // Same load path as GetAuthToken, including the error callback and the unchecked wrap
            // of the renewal token.
            var settings = await _settingsStorage.GetUserSettings(FetchTokenFromDatabaseError);
            return Option<string>.Some(settings.RenewToken!);
        }

        public async Task ClearRenewToken()
        {
            await Save(settings => settings.RenewToken = null);
        }

        /// <summary>
        /// All six values come from one loaded settings object, so they form a consistent snapshot
        /// of a single read.
        /// </summary>
        public async Task<SplitTunnelingData> GetSplitTunnelingData()
        {
            var settings = await _settingsStorage.GetUserSettings();

            return new SplitTunnelingData
            {
                IsAppSplitTunnelingEnabled = settings.SplitTunneling,
                Applications = settings.Applications,
                IsReverseAppSplitTunnelingEnabled = settings.ReverseAppSplitTunnelingEnabled,
                ReverseApplications = settings.ReverseApplications,
                IsIpSplitTunnelingEnabled = settings.IpSplitTunneling,
                Websites = settings.Websites,
            };
        }

        /// <summary>
        /// Loads the settings again before raising, so subscribers get the stored list rather than
        /// a caller's copy.
        /// </summary>
        public async Task InvokeRecentLocationsChangedEvent()
        {
            var settings = await _settingsStorage.GetUserSettings();
            RecentLocationsUpdated?.Invoke(this, settings.RecentLocations);
        }

        public async Task<WindowParams> GetInitialWindowParams()
        {
            // Maximized state, position and size are taken from one read.
            var settings = await _settingsStorage.GetUserSettings();

            return new WindowParams
            {
                IsMaximized = settings.IsWindowMaximized,
                Coordinates = settings.InitialWindowPosition,
                Size = settings.InitialWindowSize,
            };
        }

        // Dedicated IP Location Updates Helpers

        private async Task<Option<Location>> GetUpdatedPreferredLocation(Location updatedLocation, int? existingDedicatedIpId)
        {
            // The preferred location is replaced only if it refers to the old dedicated IP id.
            // Otherwise it is returned unchanged, which may be None.
            var preferredLocation = await GetPreferredLocation();
            return IsDedicatedIpLocation(preferredLocation, existingDedicatedIpId) ? updatedLocation : preferredLocation;
        }

        private async Task<Option<Location>> GetUpdatedAutoConnectLocation(Location updatedLocation, int? existingDedicatedIpId)
        {
            var currentAutoConnectLocation = await GetAutoConnectLocation();
            // Turns the nullable location into an Option so both helpers can share
            // IsDedicatedIpLocation.
            Option<Location> autoConnectLocation = currentAutoConnectLocation ?? Option<Location>.None;
            return IsDedicatedIpLocation(autoConnectLocation, existingDedicatedIpId) ? updatedLocation : autoConnectLocation;
        }

        private async Task<List<Location>> GetUpdatedRecentLocations(Location updatedLocation, int? existingDedicatedIpId)
        {
            var recentLocations = await GetRecentLocations();
            // SingleOrDefault throws InvalidOperationException if more than one recent entry
            // carries the id. With existing id 12 and recent [X(null), D(12), Y(5)], it finds D.
            var locationToBeUpdated = recentLocations.SingleOrDefault(x => x.DedicatedIpId == existingDedicatedIpId);
            // With no match, the lookup yields null and IndexOf usually returns -1, so the list
            // goes back unchanged.
            var index = recentLocations.IndexOf(locationToBeUpdated);
            if (index >= 0)
            {
                // Swaps in place and keeps the position: [X, D(12), Y] becomes [X, updated, Y].
                recentLocations[index] = updatedLocation;
            }

            return recentLocations;
        }

        private async Task SaveLocations(Location dedicatedIpLocation,
            Option<Location> autoConnectLocation, Option<Location> preferredLocation, List<Location> recentLocations)
        {
            await Save(settings =>
            {
                // A null location stores an empty list, and otherwise a one-item list, which keeps
                // the stored list at most one entry long.
                settings.DedicatedIpLocations = dedicatedIpLocation == null ? [] : [dedicatedIpLocation];
                settings.RecentLocations = recentLocations;
                // None leaves the stored auto-connect location as it was. When it is set, the
                // event fires inside the lock, before the write.
                if (autoConnectLocation.HasValue)
                {
                    settings.AutoConnectLocation = autoConnectLocation.Value;
                    AutoConnectLocationChanged?.Invoke(this, autoConnectLocation.Value);
                }
                // The preferred location is set without raising PreferredLocationChanged.
                if (preferredLocation.HasValue)
                {
                    settings.PreferredLocation = preferredLocation.Value;
                }
            });
        }

        /// <summary>
        /// Shares the lock with Save, so writes to antivirus settings and to user settings never
        /// run at the same time.
        /// </summary>
        private async Task SaveAntivirusSettings(Action<AntivirusSettings> update)
        {
            using (await _asyncLock.LockAsync())
            {
                var settings = await _settingsStorage.GetAntivirusSettings();
                update.Invoke(settings);
                await _settingsStorage.Save(settings);
            }
        }

        /// <summary>
        /// Returns the changed object so callers can read values derived inside the action, as
        /// IncreaseRatingDisplayCounter and SaveVpnProtocol do. If the load, the action or the
        /// store throws, the exception propagates and the using block still releases the lock.
        /// </summary>
        private async Task<UserSettings> Save(Action<UserSettings> saveAction)
        {
            using (await _asyncLock.LockAsync())
            {
                var settings = await _settingsStorage.GetUserSettings();
                saveAction.Invoke(settings);
                await _settingsStorage.Save(settings);
                return settings;
            }
        }

        /// <summary>
        /// Swallows every exception from the registry call and only logs it, so callers carry on
        /// and still raise their events.
        /// </summary>
        private void TrySaveRegistrySetting(Action<IUserSettingsRegistryRepository> save)
        {
            try
            {
                save.Invoke(_registrySettingsRepository);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error occured while saving registry setting");
            }
        }
        
        private async Task<Location?> GetDedicatedIpLocation()
        {
            var settings = await _settingsStorage.GetUserSettings();

            // Returns the first stored entry, or null when the list is empty.
            return settings.DedicatedIpLocations.FirstOrDefault();
        }

        private static bool IsDedicatedIpLocation(Option<Location> location, int? dedicatedIpId)
        {
            // Ids are compared as int?, so null matches null. If the old dedicated IP location had
            // no id, every location whose id is also null counts as a match.
            return location is { HasValue: true } && location.Value.DedicatedIpId == dedicatedIpId;
        }
    }
}
