/*
 * Asynchronous getters of the settings storage, most of which load the user settings through
 * _userSettingsHelper and return one property of them. The device id is the only value cached on
 * the instance, in _deviceId; every other getter reads the settings again on each call. Two
 * experiment flags held on the instance can override the experiment list that is stored in the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiteDB;
using Calvelix.Common.Interfaces.ProtectionServices;
using Calvelix.Domain.DazzleFunctionality.Models;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Killswitch.Enums;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.SingleHop.Cybersec.Models;
using Calvelix.VPNClient.Common.Helpers.Settings;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IPauseVpnSettings, IMaliciousNetworkDetectionSettingStorage
    {
        [Obsolete("2 Apr 2020, 1.3.37.0")]
        public async Task<List<Location>> GetDedicatedIpsAsync(IEnumerable<int?> dedicatedIpIds)
        {
            // Keeps only the stored dedicated IP locations whose DedicatedIpId is in
            // dedicatedIpIds. Because the ids are nullable, a null in the input also matches
            // locations that have no id. The input sequence is searched once for each location.
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.DedicatedIpLocations
                .Where(l => dedicatedIpIds.Contains(l.DedicatedIpId))
                .ToList();
        }

        public async Task<string> GetDeviceIdAsync()
        {
            // The cached id is returned first, so after the first successful lookup no settings
            // are read again.
            if (!string.IsNullOrEmpty(_deviceId))
                return _deviceId;

            var userSettings = await _userSettingsHelper.GetUserSettings();
            // Assigns the stored id to the cache and returns it in the same expression.
            if (!string.IsNullOrEmpty(userSettings.DeviceId))
                return _deviceId = userSettings.DeviceId;

            // When no id is stored, Update is called with a callback that copies settings.DeviceId
            // into the cache. The method returns whatever that callback assigned, or the earlier
            // null or empty value if the callback never runs.
            await Update(settings => { _deviceId = settings.DeviceId; });

            return _deviceId;
        }

        public async Task<List<Experiment>> GetExperimentsAsync()
        {
            // The flags are checked in order, so NewDedicatedEndpoints wins when both are set, and
            // neither case reads the stored list.
            if (_newDedicatedEndpointsExperiment)
                return await CreateExperimentResult(ExperimentType.NewDedicatedEndpoints);

            if (_newDoubleHopEndpointsExperiment)
                return await CreateExperimentResult(ExperimentType.NewDoubleHopEndpoints);

            var settings = await _userSettingsHelper.GetUserSettings();
            return settings.ExperimentsList;
        }

        public async Task<List<Guid>> GetFavoriteLocationsAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.FavoriteLocations;
        }

        public async Task<List<FeedbackEntry>> GetFeedbackEntriesAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.FeedbackEntries;
        }

        public async Task<Coordinates> GetInitialWindowPositionAsync()
        {
            var settings = await _userSettingsHelper.GetUserSettings();
            return settings.InitialWindowPosition;
        }

        public async Task<Coordinates> GetInitialWindowSizeAsync()
        {
            var settings = await _userSettingsHelper.GetUserSettings();
            return settings.InitialWindowSize;
        }

        /// <summary>
        /// These plain getters load the settings on every call, so they see changes written since
        /// the previous read.
        /// </summary>
        public async Task<bool> GetIpSplitTunneling()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.IpSplitTunneling;
        }

        public async Task<bool> GetIsBetaMultiHopStatusShownAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.IsBetaMultiHopShown;
        }

        public async Task<bool> GetIsDarkModeAsync()
        {
            var settings = await _userSettingsHelper.GetUserSettings();
            return settings.IsDarkMode;
        }

        public async Task<bool> GetIsDedicatedIpInfoShownAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.IsDedicatedIpInfoShown;
        }

        public async Task<bool> GetIsIpRotatorEnabledAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.IsIpRotatorEnabled;
        }

        public async Task<bool> GetIsIpRotatorInfoShownAsync()
        {
            var userSettings = await _userSettingsHelper.GetUserSettings();
            return userSettings.IsIpRotatorInfoShown;
        }
    }
}
