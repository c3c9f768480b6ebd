/*
 * Reads and writes settings documents and appended records in a LiteDB database, each operation
 * running its collection work as a delegate inside SafelyExecuteDbOperationAsync. Readers copy
 * results into a local or take the wrapper's return value, and several swap a null for a freshly
 * constructed default so callers still get an object. Singleton documents such as the user
 * settings and the reconnect counter are overwritten by copying the stored document's Id onto the
 * incoming object before upserting, so those collections must already hold exactly one document.
 * Threat records are read by id, stamped with the current UTC time, updated and read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiteDB;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Extensions;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Survey;
using Calvelix.Infrastructure.Storage;
using Calvelix.Infrastructure.Storage.Settings.Converters;
using Calvelix.Infrastructure.Storage.Settings.Models;
using Calvelix.Infrastructure.Storage.Settings.Models.NorifcationCenter;
using Calvelix.Infrastructure.Storage.Settings.Models.NotificationCenter;
using Calvelix.Infrastructure.Storage.Settings.Models.ReconnectCounter;
using Calvelix.ServiceContracts;
using UserSettings = Calvelix.Infrastructure.Storage.Settings.Models.UserSettings;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        public async Task SetUserSettingsAsync(UserSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UserSettings>(UserSettingsCollectionName);
                // Single() throws unless the collection holds exactly one document; copying that
                // document's Id makes Upsert replace it rather than insert a second entry.
                settings.Id = liteDbCollection.FindAll().Single().Id;
                liteDbCollection.Upsert(settings);
            }, onExceptionAction: HandleGetOrUpdateUserSettingsException);
        }

        public async Task<UserSettings> GetUserSettingsAsync()
            => await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UserSettings>(UserSettingsCollectionName);
                // First() throws on an empty collection; if the wrapper then returns null, the
                // caller receives a new UserSettings.
                return liteDbCollection.FindAll().First();
            }, onExceptionAction: HandleGetOrUpdateUserSettingsException) ?? new UserSettings();

        public async Task SetUserSettingsAsync(Domain.Settings.UserSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UserSettings>(UserSettingsCollectionName);
                // The domain object is mapped to the storage model before the same Id-copy upsert.
                // Unlike the storage-model overload, no exception handler is passed here.
                var dbEntry = UserSettingsModelMapper.MapToModel(settings);
                dbEntry.Id = liteDbCollection.FindAll().Single().Id;

                liteDbCollection.Upsert(dbEntry);
            });
        }

        /// <summary>
        /// The caller supplies the exception action, and the error context names the database and
        /// the user settings document.
        /// </summary>
        public async Task<Domain.Settings.UserSettings> GetDomainUserSettingsAsync(Action onExceptionAction)
        {
            Domain.Settings.UserSettings userSettings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UserSettings>(UserSettingsCollectionName);
                userSettings = UserSettingsModelMapper.MapToDomain(liteDbCollection.FindAll().First());
            }, onExceptionAction, BuildErrorContext(_databaseName, "UserSettings"));
            // If the delegate did not assign the local before the wrapper returned, a new default
            // domain object is returned.
            return userSettings ?? new Domain.Settings.UserSettings();
        }
        
        public async Task SetReconnectCounterAsync(ReconnectCounter counter)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<ReconnectCounter>(ReconnectCounterCollectionName);
                // Same singleton rule as user settings: exactly one stored counter must exist for
                // its Id to be reused.
                counter.Id = liteDbCollection.FindAll().Single().Id;
                liteDbCollection.Upsert(counter);
            });
        }

        public async Task<ReconnectCounter> GetReconnectCounterAsync()
            => await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<ReconnectCounter>(ReconnectCounterCollectionName);
                // Single() throws when the collection is empty or holds duplicates, and there is
                // no default fallback, so the result is whatever the wrapper returns.
                return liteDbCollection.FindAll().Single();
            });

        /// <summary>
        /// Only a LiteException with INVALID_DATE_TIME leads to the user settings collection being
        /// passed to ResetLiteDbCollectionLogError; any other exception is ignored by this handler.
        /// </summary>
        private void HandleGetOrUpdateUserSettingsException(Exception exception)
        {
            if (!(exception is LiteException liteException)) return;
            if (liteException.ErrorCode == LiteException.INVALID_DATE_TIME)
            {
                ResetLiteDbCollectionLogError(UserSettingsCollectionName);
            }
        }

        public async Task AddFeedbackAsync(FeatureFeedbackEntry featureFeedbackEntry)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<FeatureFeedbackEntry>(FeatureFeedbackCollectionName);
                // Upsert inserts the entry or replaces an existing document with the same Id.
                liteDbCollection.Upsert(featureFeedbackEntry);
            });
        }

        public async Task AddSurveyAsync(SurveyAnswer survey)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<SurveyAnswer>(SurveyAnswersCollectionName);
                liteDbCollection.Upsert(survey);
            });
        }

        public async Task<List<SurveyAnswer>> GetSurveysAsync()
        {
            List<SurveyAnswer> surveys = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<SurveyAnswer>(SurveyAnswersCollectionName);
                // ToList enumerates the cursor inside the delegate, so all reads complete while
                // the wrapper is running.
                surveys = liteDbCollection.FindAll().ToList();
            });
            // An empty list, never null, is returned when the delegate did not assign the local.
            return surveys ?? new List<SurveyAnswer>();
        }

        public async Task UpdateDialogLastDisplayDateAsync(DialogSettings data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                // This reads the user settings collection as the domain type, not the storage
                // model, and loads the document with id 1.
                var liteDbCollection = Database.GetCollection<Domain.Settings.UserSettings>(UserSettingsCollectionName);
                var userSettingsEntry = liteDbCollection.FindById(1);

                // Dialogs are matched by Identifier; if none matches, nothing is written.
                var modifiedEntry = userSettingsEntry.DialogSettings.FirstOrDefault(d => d.Identifier == data.Identifier);
                if (modifiedEntry is null) return;

                modifiedEntry.LastDisplayDate = data.LastDisplayDate;
                int index = userSettingsEntry.DialogSettings.IndexOf(modifiedEntry);
                userSettingsEntry.DialogSettings[index] = modifiedEntry;
                
                liteDbCollection.Update(userSettingsEntry);
            });
        }

        public async Task UpdateNetworkProfileAsync(NetworkProfile data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<Domain.Settings.UserSettings>(UserSettingsCollectionName);
                var userSettingsEntry = liteDbCollection.FindById(1);
                
                // IndexOf finds the stored profile equal to data; if none matches it returns -1
                // and the assignment throws, so no update happens.
                var index = userSettingsEntry.NetworkProfiles.IndexOf(data);
                userSettingsEntry.NetworkProfiles[index] = data;

                // The whole user settings document is written back with the replaced profile.
                liteDbCollection.Update(userSettingsEntry);
            });
        }

        public async Task AddUnremovableThreatAsync(UnremovableThreat unremovableThreat)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UnremovableThreat>(UnremovableThreatsCollectionName);
                // Upsert keys on the threat's Id, so adding the same threat again replaces the
                // earlier record.
                liteDbCollection.Upsert(unremovableThreat);
            });
        }

        public async Task AddEventMetadataAsync(InAppEventMetadata data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<InAppEventMetadata>(EventMetadataCollectionName);
                liteDbCollection.Upsert(data);
            });
        }

        public async Task AddNotificationAsync(InAppNotification notification)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<InAppNotification>(NotificationsCollectionName);
                liteDbCollection.Upsert(notification);
            });
        }

        public async Task<NotificationCenterSettings> GetNotificationCenterSettingsAsync()
        {
            NotificationCenterSettings notificationCenterSettings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<NotificationCenterSettings>(NotificationCenterSettingsName);
                // FirstOrDefault yields null on an empty collection, and a new
                // NotificationCenterSettings is returned in that case.
                notificationCenterSettings = liteDbCollection.FindAll().FirstOrDefault();
            });
            return notificationCenterSettings ?? new NotificationCenterSettings();
        }

        public async Task<OnboardingSettings> GetOnboardingSettingsAsync()
        {
            OnboardingSettings onboardingSettings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<OnboardingSettings>(OnboardingSettingsCollectionName);
                // An empty collection gives null here as well, so a default OnboardingSettings is
                // returned.
                onboardingSettings = liteDbCollection.FindAll().FirstOrDefault();
            });
            return onboardingSettings ?? new OnboardingSettings();
        }

        public async Task<UnremovableThreat> SetQuarantineLimitReachedTimestampAsync(string id)
        {
            UnremovableThreat unremovableThreat = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UnremovableThreat>(UnremovableThreatsCollectionName);
                // FindById returns null for an unknown id, which makes the following assignment
                // throw before anything is written.
                var unremovableEntry = liteDbCollection.FindById(id);
                unremovableEntry.QuarantineLimitReachedTimestamp = DateTime.UtcNow;
                liteDbCollection.Update(unremovableEntry);

                // The record is read back after Update, so the caller gets the stored state. The
                // method returns null if the delegate stops before this point.
                unremovableThreat = liteDbCollection.FindById(id);
            });
            return unremovableThreat;
        }

        public async Task<UnremovableThreat> SetMarkedForDeletionTimestampAsync(string id)
        {
            UnremovableThreat unremovableThreat = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var liteDbCollection = Database.GetCollection<UnremovableThreat>(UnremovableThreatsCollectionName);
                var unremovableEntry = liteDbCollection.FindById(id);
                // This follows the quarantine-limit method exactly, stamping
                // MarkedForDeletionTimestamp with the current UTC time.
                unremovableEntry.MarkedForDeletionTimestamp = DateTime.UtcNow;
                liteDbCollection.Update(unremovableEntry);

                unremovableThreat = liteDbCollection.FindById(id);
            });
            return unremovableThreat;
        }
    }
}
