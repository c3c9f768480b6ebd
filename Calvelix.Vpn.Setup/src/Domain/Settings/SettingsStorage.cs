/*
 * Keeps user settings in two backing stores, a registry repository and a user settings storage,
 * and exposes change events whose subscriptions go through InterlockedEventHandler against private
 * delegate fields. The constructor records two startup flags from the process command line. A
 * dedicated IP location is written to the registry repository first and then to the settings
 * storage. Reading dedicated IP locations goes only to the settings storage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.Autofac.ScopedInstanceExtensions;
using Calvelix.Common;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.ConnectionManagement.Exclusions;
using Calvelix.Domain.ConnectionManagement.Time;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Experiments.Repository;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Logging;
using Calvelix.Domain.Logging.Constants;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Constants;
using Calvelix.Domain.Settings.Events.EventArguments;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Settings.Registry.Interface;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.VPN;
using Calvelix.Localization.UserSettings;
using Calvelix.ServiceContracts.Contracts.Common;
using Calvelix.Utilities;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {
        /// <summary>
        /// Set once in the constructor: true when the process command line contains
        /// CommandLineArgs.EntryPoint. It does not change for the lifetime of the instance.
        /// </summary>
        private readonly bool _isDesktopVpn;
        /// <summary>
        /// Set once in the constructor: true when CommandLineArgs.KillSwitchStarted appears among
        /// the command line arguments.
        /// </summary>
        private readonly bool _isKillSwitchToBeStarted;
        /// <summary>
        /// Receives the dedicated IP location first when SaveDedicatedIpLocation runs, before
        /// _settingsStorage.
        /// </summary>
        private readonly IUserSettingsRegistryRepository _registrySettingsRepository;
        /// <summary>
        /// Serves dedicated IP location reads and is the second write target in
        /// SaveDedicatedIpLocation.
        /// </summary>
        private readonly IUserSettingsStorage _settingsStorage;
        private string _accessToken;
        /// <summary>
        /// A public field rather than an event, so any code holding this instance can replace or
        /// invoke the delegate directly, not only add or remove handlers.
        /// </summary>
        public Action FetchTokenFromDatabaseError;
        private readonly AsyncLock _asyncLock = new AsyncLock();

        #region EventHandlers

        /// <summary>
        /// Each field holds the combined delegate for one event. The event accessors pass the field
        /// by ref so InterlockedEventHandler can replace the stored delegate in place, rather than
        /// working on a copy. A field left null means no subscribers.
        /// </summary>
        private EventHandler<bool> _restrictedModeChange;
        private EventHandler<List<Location>> _recentLocationsUpdated;
        private EventHandler<VpnProtocol> _vpnProtocolChanged;
        private EventHandler<List<string>> _trustedNetworksChanged;
        private EventHandler<bool> _transferredDataChanged;
        private EventHandler<AutoConnectStatusArgs> _autoConnectStatusChanged;
        private EventHandler<Location> _autoConnectLocationChanged;
        private EventHandler<bool> _cleanWebChanged;
        private EventHandler<bool> _statusNotificationsChanged;
        private EventHandler<IList<Experiment>> _experimentHeadersChanged;
        private EventHandler<OptimalLocationType> _optimalSingleHopLocationChanged;
        private EventHandler<List<UserApplication>> _whitelistChanged;
        private EventHandler<List<UserApplication>> _blacklistChanged;
        private EventHandler<List<string>> _whitelistObsoleteAppsChanged;
        private EventHandler<bool> _saveWhitelistCustomSelectionChanged;
        private EventHandler<bool> _splitTunnelingEnabledSettingChanged;
        private EventHandler<bool> _alwaysDirectUnmanagedChanged;
        private EventHandler<bool> _alwaysSkipAudioVideoChanged;
        private EventHandler<bool> _coldStartModeChanged;
        private EventHandler<bool> _singleHopModeChanged;
        private EventHandler<int> _whitelistPresetIdChanged;
        private EventHandler<int> _blacklistPresetIdChanged;
        private EventHandler<bool> _geofencingChanged;
        private EventHandler<System.Globalization.CultureInfo> _languageChanged;
        private EventHandler<Option<AntivirusReminder>> _currentAntivirusReminderChanged;
        private EventHandler<List<Guid>> _antivirusReminderNotificationListChanged;
        private EventHandler<Tokens> _tokensChanged;
        private EventHandler<MaliciousNetworkDetectionSettings> _maliciousNetworkDetectionChanged;
        private EventHandler<Location> _dedicatedIpLocationChanged;

        #endregion


        #region Events

        /// <summary>
        /// Notifies subscribers about changed restricted mode status
        /// </summary>
        /// <returns>True if restricted mode status changed</returns>
        public event EventHandler<bool> RestrictedModeChange
        {
            // Add and remove both target the same field, so a handler removed here must be the
            // same delegate that was added; otherwise the stored list keeps it.
            add => InterlockedEventHandler.Add(ref _restrictedModeChange, value);
            remove => InterlockedEventHandler.Remove(ref _restrictedModeChange, value);
        }

        /// <summary>
        /// Notifies subscribers about changed recent locations
        /// </summary>
        /// <returns>List new recent locations</returns>
        public event EventHandler<List<Location>> RecentLocationsUpdated
        {
            add => InterlockedEventHandler.Add(ref _recentLocationsUpdated, value);
            remove => InterlockedEventHandler.Remove(ref _recentLocationsUpdated, value);
        }

        /// <summary>
        /// Notifies subscribers about changed VPN protocol setting
        /// </summary>
        /// <returns>New VPN Protocol setting</returns>
        public event EventHandler<VpnProtocol> VpnProtocolChanged
        {
            add => InterlockedEventHandler.Add(ref _vpnProtocolChanged, value);
            remove => InterlockedEventHandler.Remove(ref _vpnProtocolChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed WiFi whitelist
        /// </summary>
        /// <returns>List of new trusted Wi-Fi networks</returns>
        public event EventHandler<List<string>> TrustedNetworksChanged
        {
            add => InterlockedEventHandler.Add(ref _trustedNetworksChanged, value);
            remove => InterlockedEventHandler.Remove(ref _trustedNetworksChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed transferred data consent
        /// </summary>
        /// <returns>True, if consent changed</returns>
        public event EventHandler<bool> TransferredDataChanged
        {
            add => InterlockedEventHandler.Add(ref _transferredDataChanged, value);
            remove => InterlockedEventHandler.Remove(ref _transferredDataChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed automatic connect status
        /// </summary>
        /// <returns>Auto connect status arguments</returns>
        public event EventHandler<AutoConnectStatusArgs> AutoConnectStatusChanged
        {
            add => InterlockedEventHandler.Add(ref _autoConnectStatusChanged, value);
            remove => InterlockedEventHandler.Remove(ref _autoConnectStatusChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed automatic connect location
        /// </summary>
        /// <returns>New automatic connect location if changed, otherwise null</returns>
        public event EventHandler<Location> AutoConnectLocationChanged
        {
            add => InterlockedEventHandler.Add(ref _autoConnectLocationChanged, value);
            remove => InterlockedEventHandler.Remove(ref _autoConnectLocationChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed clean web setting
        /// </summary>
        /// <returns>True, if clean web service enabled</returns>
        public event EventHandler<bool> CleanWebChanged
        {
            add => InterlockedEventHandler.Add(ref _cleanWebChanged, value);
            remove => InterlockedEventHandler.Remove(ref _cleanWebChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed VPN status notifications
        /// </summary>
        /// <returns>True, if status notifications is enabled</returns>
        public event EventHandler<bool> StatusNotificationsChanged
        {
            add => InterlockedEventHandler.Add(ref _statusNotificationsChanged, value);
            remove => InterlockedEventHandler.Remove(ref _statusNotificationsChanged, value);
        }

        /// <summary>
        /// Notifies subscribers about changed experiment headers
        /// </summary>
        /// <returns>List of experiment headers</returns>
        public event EventHandler<IList<Experiment>> ExperimentHeadersChanged
        {
            add => InterlockedEventHandler.Add(ref _experimentHeadersChanged, value);
            remove => InterlockedEventHandler.Remove(ref _experimentHeadersChanged, value);
        }

        #endregion

        /// <summary>
        /// Stores both dependencies as given, with no null checks. A null repository or storage
        /// only fails later, when SaveDedicatedIpLocation or GetDedicatedIpLocations uses it.
        /// </summary>
        public SettingsStorage(IUserSettingsStorage settingsStorage, IUserSettingsRegistryRepository registrySettingsRepository)
        {
            _settingsStorage = settingsStorage;
            _registrySettingsRepository = registrySettingsRepository;

            // Environment.GetCommandLineArgs returns the executable name as its first element,
            // followed by the arguments. Contains uses exact, case-sensitive string equality, so
            // an argument that differs only in case, or carries a value such as "flag=1", does not
            // set the flag.
            _isDesktopVpn = Environment.GetCommandLineArgs().Contains(CommandLineArgs.EntryPoint);
            _isKillSwitchToBeStarted = Environment.GetCommandLineArgs().Contains(CommandLineArgs.KillSwitchStarted);
        }

        /// <summary>
        /// A null location returns immediately and writes nothing to either store. The registry
        /// save is awaited first, on the caller's context. If it throws, the exception surfaces
        /// through the returned task and the settings storage is never written, which leaves the
        /// two stores out of step. The second await uses ConfigureAwait(false), so the method may
        /// finish on a thread-pool thread.
        /// </summary>
        public async Task SaveDedicatedIpLocation(Location location)
        {
            if (location == null) return;
            await _registrySettingsRepository.SaveDedicatedIpLocation(location);
            await _settingsStorage.SaveDedicatedIpLocation(location).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the nullable ids straight through and returns whatever list the settings storage
        /// produces; the registry repository is not consulted. So a location saved only to the
        /// registry, because the second write failed, is not returned here. ConfigureAwait(false)
        /// means the rest of the method does not resume on the caller's context.
        /// </summary>
        public async Task<List<Location>> GetDedicatedIpLocations(IEnumerable<int?> dedicatedIpIds)
        {
            return await _settingsStorage.GetDedicatedIpLocations(dedicatedIpIds).ConfigureAwait(false);
        }
    }
}
