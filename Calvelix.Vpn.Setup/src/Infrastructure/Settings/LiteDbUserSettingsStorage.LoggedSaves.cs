/*
 * Persists three kinds of user settings into a LiteDB database, each inside
 * SafelyExecuteDbOperationAsync and using the handle from GetDatabase. Multi-hop location data
 * becomes one AddLocation call per VPN protocol. Notification center settings are kept as a single
 * replaced document, and onboarding settings are inserted as a new entry. Failures are logged
 * through LogError, and only the notification center save rethrows them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LiteDB;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Moles.Settings;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.NotificationCenter.Settings.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Errors;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Storage;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        public async Task SaveMultiHopLocationData(MultiHopLocationData data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var dbSession = GetDatabase();

                try
                {
                    var multiHoplocationData = data;

                    // Enum.GetValues covers every VpnProtocol member, so the same selected
                    // location is stored once for each protocol. When SelectedLocationDataList is
                    // null, null is passed as the location.
                    foreach (var protocol in Enum.GetValues(typeof(VpnProtocol)))
                        AddLocation(dbSession, (VpnProtocol)protocol, multiHoplocationData.SelectedLocationDataList?.Location);
                }
                catch (Exception exception)
                {
                    // The error is logged but not rethrown, so the returned task completes
                    // normally even when the save failed.
                    LogError(exception, UserSettingsStorageDomainErrorStrings.General, true);
                }
            });
        }

        public async Task SaveNotificationCenterSettings(NotificationCenterSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var dbSession = GetDatabase();

                try
                {
                    EnsureCollectionExists(dbSession, nameof(NotificationCenterSettings), b => b.CreateIndex(nameof(NotificationCenterSettings), "$", false));
                    var document = new BsonDocument(new Dictionary<string, BsonValue>
                    {
                        ["LastLoggedInUser"] = settings.LastLoggedInUserId,
                        ["LastViewedMessageId"] = settings.LastViewedMessageId
                    });

                    var collection = dbSession.GetCollection(nameof(NotificationCenterSettings));
                    // Clearing before inserting leaves the collection with one document holding
                    // the latest user id and message id, rather than a growing history.
                    collection.DeleteAll();
                    collection.Insert(document);
                }
                catch (Exception exception)
                {
                    LogError(exception, NotificationCenteSettingsStorageDomainErrorStrings.General, true);
                    // Unlike the other two saves, the exception is rethrown after logging, so the
                    // caller's awaited task faults.
                    throw;
                }
            });
        }

        public async Task SaveOnboardingSettings(OnboardingSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var dbSession = GetDatabase();

                try
                {
                    var collection = dbSession.GetCollection(nameof(OnboardingSettings));
                    // Adds a new entry on every call; this method removes no existing onboarding
                    // entries.
                    collection.Insert(GetOnboardingSettingsDatabaseEntry(settings));
                }
                catch (Exception exception)
                {
                    LogError(exception, UserSettingsStorageDomainErrorStrings.General, true);
                }
            });
        }
    }
}
