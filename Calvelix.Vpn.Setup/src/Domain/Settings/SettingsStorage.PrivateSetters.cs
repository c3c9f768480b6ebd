/*
 * Persists individual user settings for the storage class, each private method handing
 * SaveUserSettings a lambda that sets one field of the settings object. Some setters raise their
 * matching change event after the save is awaited, passing the new value. If the save throws, the
 * await rethrows and that event is not raised. Adding a favorite location first reads the current
 * settings through the API repository, so it extends the stored list instead of replacing it.
 */
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {
        private async Task AddFavoriteLocationAsync(Guid locationId)
        {
            var localSettings = await _apiRepository.GetUserSettings(null);
            var favLocationList = localSettings.FavoriteLocations;
            // A duplicate id returns early, with no save and no event. For example, with [A, B]
            // stored, adding B changes nothing, while adding C stores [A, B, C].
            if (favLocationList.Contains(locationId)) return;

            favLocationList.Add(locationId);

            // The whole updated list is written back, not just the new id.
            await SaveUserSettings(s => s.FavoriteLocations = favLocationList);
            // Listeners receive the same list instance that was just saved.
            FavoriteLocationsChanged?.Invoke(this, favLocationList);
        }

        private async Task SaveFeedbackEntriesAsync(List<FeedbackEntry> feedbackEntries)
        {
            // The given list replaces the stored feedback entries entirely, so callers must pass
            // every entry they want kept.
            await SaveUserSettings(s => s.FeedbackEntries = feedbackEntries);
        }

        private async Task SetIsMaliciousNetworkDetectionEnabledAsync(bool isMaliciousNetworkDetectionEnabled)
        {
            await SaveUserSettings(s => s.MalwareProtectionEnabled = isMaliciousNetworkDetectionEnabled);
            IsMaliciousNetworkDetectionEnabledChanged?.Invoke(this, isMaliciousNetworkDetectionEnabled);
        }

        private async Task SetKillSwitchEnabledAsync(bool isEnabled)
        {
            await SaveUserSettings(s => s.KillSwitchEnabled = isEnabled);
        }

        private async Task RemoveAllFavoriteLocationsAsync()
        {
            // Clearing stores a new empty list and, unlike adding, raises no change event here.
            await SaveUserSettings(s => s.FavoriteLocations = new List<Guid>());
        }

        private async Task SetDismissPressedAsync(bool isPressed)
        {
            await SaveUserSettings(s => s.DismissPressed = isPressed);
            DismissPressedChanged?.Invoke(this, isPressed);
        }

        private async Task SetAutoConnectEnabledAsync(bool isEnabled)
        {
            await SaveUserSettings(s => s.AutoConnectEnabled = isEnabled);
        }

        private async Task SetStartOnBootAsync(bool isEnabled)
        {
            await SaveUserSettings(s => s.StartOnBoot = isEnabled);
        }

        private async Task SetDedicatedIpStartClosedOnLoginAsync(bool isClosed)
        {
            await SaveUserSettings(s => s.DedicatedIpStartClosedOnLogin = isClosed);
            DedicatedIpStartClosedOnLoginChanged?.Invoke(this, isClosed);
        }

        private async Task ClearFeedbackEntriesAsync()
        {
            await SaveUserSettings(s => s.FeedbackEntries = new List<FeedbackEntry>());
        }

        private async Task SetMultihopLocationsListSaveAsync(bool isSaved)
        {
            await SaveUserSettings(s => s.MultihopLocationsListSave = isSaved);
            MultihopLocationsListSaveChanged?.Invoke(this, isSaved);
        }

        private async Task SetNotificationsEnabledAsync(bool isEnabled)
        {
            await SaveUserSettings(s => s.NotificationsEnabled = isEnabled);
        }

        private async Task SetCleanWebEnabledAsync(bool isEnabled)
        {
            await SaveUserSettings(s => s.CleanWebEnabled = isEnabled);
        }
    }
}
