/*
 * Stores network profiles, multi-hop location data, dialog settings, feature feedback and
 * notification-center records in LiteDB collections. Every method runs its database work inside
 * SafelyExecuteDbOperationAsync. Readers assign a captured local inside the lambda and return it
 * afterwards, so a local the lambda never assigns stays null. Settings and list getters then
 * return a new default object or an empty list, while single-item getters return null. Multi-hop
 * entries use Timestamp as a last-used mark: reads refresh it and saves purge entries older than
 * three days.
 */
using LiteDB;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        /// <summary>
        /// Keeps one profile per BSSID, compared case-insensitively: a matching profile is deleted
        /// by its ProfileId before the new one is inserted. FindOne returns a single match, so each
        /// call removes at most one older profile.
        /// </summary>
        public Task AddNetworkProfile(NetworkProfile networkProfile)
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                NetworkProfile existingNetworkProfile = LiteDatabase.GetCollection<NetworkProfile>().FindOne(c => string.Equals(c.BSSID, networkProfile.BSSID, StringComparison.OrdinalIgnoreCase));
                if(existingNetworkProfile != null)
                {
                    LiteDatabase.GetCollection<NetworkProfile>().Delete(existingNetworkProfile.ProfileId);
                }

                LiteDatabase.GetCollection<NetworkProfile>().Insert(networkProfile);
            });
        }

        public async Task<NetworkProfile> GetNetworkProfile(string bssid)
        {
            NetworkProfile networkProfile = null;
            // Returns null when no stored profile has this BSSID.
            await SafelyExecuteDbOperationAsync(() => networkProfile = LiteDatabase.GetCollection<NetworkProfile>().FindOne(c => bssid.Equals(c.BSSID)));
            return networkProfile;
        }

        public async Task<List<NetworkProfile>> GetNetworkProfiles()
        {
            List<NetworkProfile> networkProfiles = null;
            // Newest Timestamp comes first, so the most recently saved profile heads the list.
            await SafelyExecuteDbOperationAsync(() => networkProfiles = LiteDatabase.GetCollection<NetworkProfile>().Query().OrderByDescending(c => c.Timestamp).ToList());
            return networkProfiles ?? new List<NetworkProfile>();
        }

        public async Task<MultiHopLocationData> GetMultiHopLocationData(Guid simpleLocationId, Guid multiHopLocationId, OptimalLocationType optimalLocationType)
        {
            MultiHopLocationData multiHopLocationData = null;
            // The lookup key depends on the location type. With None, the simple id is kept and
            // the multi-hop id is cleared at the next assignment. With any other type, the simple
            // id becomes Guid.Empty and the multi-hop id is kept. For example, (A, B, None) is
            // queried as (A, Empty, None).
            simpleLocationId = optimalLocationType == OptimalLocationType.None ? simpleLocationId : Guid.Empty;

            await SafelyExecuteDbOperationAsync(() =>
            {
                // Both ids are normalized before either query, so the update and the FindOne below
                // match exactly the same entries.
                multiHopLocationId = optimalLocationType != OptimalLocationType.None ? multiHopLocationId : Guid.Empty;

                var multiHopLocationsCollection = LiteDatabase.GetCollection<MultiHopLocationData>();

                // Sets/updates our @timestamp for this query
                multiHopLocationsCollection.UpdateMany(item => new MultiHopLocationData
                {
                    Timestamp = DateTime.UtcNow
                }, item => item.SimpleLocationId == simpleLocationId && item.MultiHopLocationId == multiHopLocationId && item.OptimalLocationType == optimalLocationType);

                // The read runs after the timestamp refresh, so a found entry carries the new
                // time. An entry read within three days therefore survives the age purge in
                // SaveMultiHopLocationData. The result is null when nothing matches.
                multiHopLocationData = multiHopLocationsCollection.FindOne(item => item.SimpleLocationId == simpleLocationId && item.MultiHopLocationId == multiHopLocationId && item.OptimalLocationType == optimalLocationType);
            });

            return multiHopLocationData;
        }

        public Task SaveMultiHopLocationData(MultiHopLocationData multiHopLocationData)
        {
            // The order matters: expired entries go first, then any entry that shares a non-empty
            // id with the new data, and only then is the new entry inserted. Saving (A, Empty)
            // therefore also removes a stored (A, X), while the Guid.Empty checks stop an empty id
            // from matching every entry.
            return SafelyExecuteDbOperationAsync(() =>
            {
                var multiHopLocationsCollection = LiteDatabase.GetCollection<MultiHopLocationData>();

                // Purges old entries, which wouldn't be queried anyway.
                multiHopLocationsCollection.DeleteMany(item => item.Timestamp < DateTime.UtcNow.AddDays(-3));

                // Per ID purge
                multiHopLocationsCollection.DeleteMany(item => 
                    (multiHopLocationData.SimpleLocationId != Guid.Empty && item.SimpleLocationId == multiHopLocationData.SimpleLocationId)
                    ||
                    (multiHopLocationData.MultiHopLocationId != Guid.Empty && item.MultiHopLocationId == multiHopLocationData.MultiHopLocationId));
                
                // Updates @timestamp
                multiHopLocationData.Timestamp = DateTime.UtcNow;

                // Re-inserts
                multiHopLocationsCollection.Insert(multiHopLocationData);
            });
        }

        public async Task<DialogSettings> GetDialogSettings()
        {
            DialogSettings dialogSettings = null;
            // Dialog settings live in one document with the fixed id "dialog-settings". A missing
            // document yields defaults.
            await SafelyExecuteDbOperationAsync(() => dialogSettings = LiteDatabase.GetCollection<DialogSettings>().FindById("dialog-settings"));
            return dialogSettings ?? new DialogSettings();
        }

        public Task SaveDialogSettings(DialogSettings dialogSettings)
        {
            // The caller's object is given the fixed id, so Upsert always replaces that single
            // document.
            dialogSettings.Id = "dialog-settings";
            return SafelyExecuteDbOperationAsync(() => LiteDatabase.GetCollection<DialogSettings>().Upsert(dialogSettings));
        }

        public async Task<FeatureFeedbackEntry> GetFeedbackEntry(string feature)
        {
            FeatureFeedbackEntry feedbackEntry = null;
            // Feedback entries are keyed by the feature string, and an unknown feature returns
            // null.
            await SafelyExecuteDbOperationAsync(() => feedbackEntry = LiteDatabase.GetCollection<FeatureFeedbackEntry>().FindById(feature));
            return feedbackEntry;
        }
        
        public Task SaveFeedbackEntry(FeatureFeedbackEntry feedback)
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                // A null entry is skipped and nothing is written.
                if (feedback != null)
                    LiteDatabase.GetCollection<FeatureFeedbackEntry>().Upsert(feedback);
            });
        }

        public Task ClearCollections()
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                // Only the feature feedback collection is dropped; every other collection written
                // here keeps its data.
                LiteDatabase.DropCollection(typeof(FeatureFeedbackEntry).Name);
            });
        }

        #region INotificationCenterStorage implementation

        public async Task<NotificationCenterSettings> GetNotificationCenterSettings()
        {
            NotificationCenterSettings settings = null;
            // FindOne with an always-true predicate returns whichever stored settings document it
            // finds first. IncludeAll resolves its references.
            await SafelyExecuteDbOperationAsync(() =>
                settings = LiteDatabase
                    .GetCollection<NotificationCenterSettings>()
                    .IncludeAll()
                    .FindOne(s => true));
            return settings ?? new NotificationCenterSettings();
        }

        public Task SaveNotificationCenterSettings(NotificationCenterSettings settings)
        {
            // The upsert is keyed by the object's own id, so it replaces the document read above
            // only when the ids match.
            return SafelyExecuteDbOperationAsync(() => LiteDatabase.GetCollection<NotificationCenterSettings>().IncludeAll().Upsert(settings));
        }

        public Task SaveBaseNotification(BaseNotification notification)
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                // A null notification is ignored.
                if(notification != null)
                    LiteDatabase.GetCollection<BaseNotification>().Upsert(notification);
            });
        }

        public async Task<BaseNotification> GetBaseNotification(string notificationId)
        {
            BaseNotification notification = null;
            await SafelyExecuteDbOperationAsync(() => notification = LiteDatabase.GetCollection<BaseNotification>().FindById(notificationId));
            return notification;
        }

        public Task SaveEventMetadata(BaseEventMetadata metadata)
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                // Metadata is stored under EventNotificationId in the collection named after
                // BaseEventMetadata. GetEventMetadata and GetAllEventMetadata open that same
                // collection by name and read it as InAppEventMetadata.
                if (metadata != null)
                    LiteDatabase.GetCollection<BaseEventMetadata>().Upsert(metadata.EventNotificationId, metadata);
            });
        }

        public async Task<InAppEventMetadata> GetEventMetadata(string notificationId)
        {
            InAppEventMetadata metadata = null;
            await SafelyExecuteDbOperationAsync(() => metadata = LiteDatabase.GetCollection<InAppEventMetadata>(nameof(BaseEventMetadata)).FindById(notificationId));
            return metadata;
        }

        public async Task<List<InAppEventMetadata>> GetAllEventMetadata()
        {
            List<InAppEventMetadata> metadata = null;
            // An empty collection yields an empty list rather than null.
            await SafelyExecuteDbOperationAsync(() => metadata = LiteDatabase.GetCollection<InAppEventMetadata>(nameof(BaseEventMetadata)).FindAll().ToList());
            return metadata ?? new List<InAppEventMetadata>();
        }

        public Task SaveInAppNotification(InAppNotification notification)
        {
            return SafelyExecuteDbOperationAsync(() =>
            {
                // If the notification is not shown yet,
                // Update its NotificationCenterInclusionTime:
                if (notification.NotificationCenterInclusionTime == null)
                {
                    // The time is set only on the first save, so later saves keep the original
                    // inclusion time.
                    notification.NotificationCenterInclusionTime = DateTime.UtcNow;
                }

                // Inserts (or updates).
                LiteDatabase.GetCollection<InAppNotification>().Upsert(notification);
            });
        }

        public async Task<InAppNotification> GetInAppNotification(string eventNotificationId)
        {
            InAppNotification notification = null;
            // Notifications are keyed by their event notification id, and a missing one returns
            // null.
            await SafelyExecuteDbOperationAsync(() => notification = LiteDatabase.GetCollection<InAppNotification>().FindById(eventNotificationId));
            return notification;
        }

        public async Task<List<InAppNotification>> GetItemsForNotificationCenter()
        {
            List<InAppNotification> notifications = null;
            // This filter selects notifications that have an inclusion time. SaveInAppNotification
            // always sets one, so every notification saved through it appears here.
            await SafelyExecuteDbOperationAsync(() => notifications = LiteDatabase.GetCollection<InAppNotification>().IncludeAll().Find(n => n.NotificationCenterInclusionTime != null).ToList());
            return notifications ?? new List<InAppNotification>();
        }

        #endregion
    }
}
