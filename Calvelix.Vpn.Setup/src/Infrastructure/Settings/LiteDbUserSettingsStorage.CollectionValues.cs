/*
 * Stores user settings, onboarding, dialog and notification-center settings, feature feedback,
 * survey answers, network profiles, unremovable threats, multi-hop location records and in-app
 * notifications and events, each in its own entry of LiteDbCollections. Every method picks a
 * collection and a readable label and hands the work to the inherited SaveValue, FindValue,
 * GetOrDefaultValue, GetOrDefaultList or DeleteValue helpers; this part keeps no state of its own.
 * Single-record settings reads pass two factories, one for a shared empty value and one for a
 * fresh default. List reads pass an empty-list factory, and multi-hop lookups load the whole list
 * and then filter it in memory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Survey;
using Calvelix.Infrastructure.Storage;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        /// <summary>
        /// The first factory returns GetEmptySharedValue for the same collection and the second
        /// builds a new UserSettings; actionOnError is forwarded unchanged and defaults to null.
        /// </summary>
        public async Task<UserSettings> GetUserSettings(Action actionOnError = null)
        {
            return await GetOrDefaultValue(LiteDbCollections.UserSettings, "User settings", () => GetEmptySharedValue(LiteDbCollections.UserSettings), () => new UserSettings(), actionOnError);
        }

        public async Task<List<MultiHopLocationData>> GetMultiHopLocationData()
        {
            // Returns every stored multi-hop record, with an empty list as the fallback;
            // FindMultiHopLocationData builds on this list.
            return await GetOrDefaultList(LiteDbCollections.MultiHop, "Multi-Hop data", () => new List<MultiHopLocationData>());
        }

        public async Task<MultiHopLocationData> FindMultiHopLocationData(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId)
        {
            // The stored entries are loaded and searched with FindRecent by the given entry type
            // and locations.
            var storedData = await GetMultiHopLocationData();
            // Because the full list is read on every call, the cost of this lookup grows with the
            // number of saved multi-hop records.
            return MultiHopRecentsUtil.FindRecent(storedData, entryLocationType, entryLocationId, exitLocationId);
        }

        public async Task Save(UserSettings settings)
        {
            await SaveValue(LiteDbCollections.UserSettings, "User settings", settings);
        }

        public async Task Save(FeatureFeedbackEntry featureFeedback)
        {
            await SaveValue(LiteDbCollections.FeatureFeedback, "Feature feedback", featureFeedback);
        }

        public async Task Save(SurveyAnswer surveyAnswer)
        {
            // The label interpolates surveyAnswer.QuestionKey before SaveValue runs, so a null
            // surveyAnswer throws NullReferenceException here; Save(NetworkProfile) and
            // Save(UnremovableThreat) behave the same way through profile.Name and ThreatName.
            await SaveValue(LiteDbCollections.Survey, $"Answer for '{surveyAnswer.QuestionKey}' survey question.", surveyAnswer);
        }
        
        public async Task Save(DialogSettings settings)
        {
            await SaveValue(LiteDbCollections.Dialog, "Dialog settings", settings);
        }

        public async Task Save(NetworkProfile profile)
        {
            await SaveValue(LiteDbCollections.NetworkProfile, $"Network profile '{profile.Name}'", profile);
        }

        public async Task Save(UnremovableThreat unremovableThreat)
        {
            await SaveValue(LiteDbCollections.UnremovableThreat, $"Unremovable threat '{unremovableThreat.ThreatName}'", unremovableThreat);
        }

        public async Task SaveOnboardingSettings(OnboardingSettings settings)
        {
            await SaveValue(LiteDbCollections.OnboardingSettings, "Onboarding settings", settings);
        }

        public async Task SaveMultiHopLocationData(MultiHopLocationData data)
        {
            // The three property names match the three values FindMultiHopLocationData searches
            // by: the entry type, the entry location and the exit location.
            await SaveValue(LiteDbCollections.MultiHop, "Multi-Hop location data", data, new [] {nameof(MultiHopLocationData.ExitLocationId), nameof(MultiHopLocationData.EntryLocationId), nameof(MultiHopLocationData.EntryLocationType)});
        }

        public async Task SaveNotificationCenterSettings(NotificationCenterSettings settings)
        {
            await SaveValue(LiteDbCollections.NotificationCenterSettings, "Notification center settings", settings);
        }

        public async Task SaveInAppNotification(InAppNotification notification)
        {
            // Only MessageId is named here, which is the same property GetInAppNotification uses
            // to look up a single notification.
            await SaveValue(LiteDbCollections.InAppNotification, "Notification center In-app notification", notification,
                new [] {nameof(InAppNotification.MessageId)});
        }

        public async Task SaveInAppEvent(InAppEventMetadata eventMetadata)
        {
            // PayloadUrl is the only property passed as nullableFields, so the helper receives it
            // as a field that may be null.
            await SaveValue(LiteDbCollections.InAppEvent, "Notification center In-app event", eventMetadata, nullableFields: new []{nameof(InAppEventMetadata.PayloadUrl)});
        }

        public async Task DeleteMultiHopLocationData(Guid id)
        {
            // The Guid is turned into a string because DeleteValue takes a string key;
            // DeleteInAppEvent converts its Guid the same way.
            await DeleteValue(LiteDbCollections.MultiHop, $"Multi-Hop location with id '{id}'", id.ToString());
        }

        public async Task<FeatureFeedbackEntry> GetFeatureFeedback(string featureName)
        {
            // The fallback factory builds an entry from featureName, so callers receive an entry
            // for the requested feature even when the helper falls back to a default.
            return await FindValue(LiteDbCollections.FeatureFeedback, "Feature feedback",
                () => new FeatureFeedbackEntry(featureName));
        }
        
        public async Task<OnboardingSettings> GetOnboardingSettings()
        {
            return await GetOrDefaultValue(LiteDbCollections.OnboardingSettings, "Onboarding settings", () => GetEmptySharedValue(LiteDbCollections.OnboardingSettings), () => new OnboardingSettings());
        }

        public async Task<DialogSettings> GetDialogSettings()
        {
            // Unlike GetNetworkProfile and GetUnremovableThreat, this read supplies a default, so
            // callers receive a new DialogSettings when the helper uses its fallback.
            return await FindValue(LiteDbCollections.Dialog, "Dialog settings", () => new DialogSettings());
        }

        public async Task<NetworkProfile> GetNetworkProfile(string id)
        {
            return await FindValue(LiteDbCollections.NetworkProfile, $"Network profile with id '{id}'");
        }

        public async Task<UnremovableThreat> GetUnremovableThreat(string threatName)
        {
            return await FindValue(LiteDbCollections.UnremovableThreat, $"Unremovable threat '{threatName}'");
        }

        public async Task<List<InAppNotification>> GetInAppNotifications()
        {
            return await GetOrDefaultList(LiteDbCollections.InAppNotification, "Notification center In-app notification", () => new List<InAppNotification>());
        }

        public async Task<InAppNotification> GetInAppNotification(string messageId)
        {
            // The lookup matches the MessageId property against messageId, and a new
            // InAppNotification is supplied as the fallback.
            return await FindValue(LiteDbCollections.InAppNotification, "Notification center In-app notification", () => new InAppNotification(), false, nameof(InAppNotification.MessageId), messageId);
        }

        public async Task DeleteInAppNotification(string id)
        {
            await DeleteValue(LiteDbCollections.InAppNotification, "Notification in-app notification", id);
        }

        public async Task<NotificationCenterSettings> GetNotificationCenterSettings()
        {
            // Follows the same two-factory pattern as GetUserSettings and GetOnboardingSettings,
            // with an empty shared value from this collection and a new
            // NotificationCenterSettings.
            return await GetOrDefaultValue(LiteDbCollections.NotificationCenterSettings, "Notification center settings", () => GetEmptySharedValue(LiteDbCollections.NotificationCenterSettings), () => new NotificationCenterSettings());
        }

        public async Task<List<InAppEventMetadata>> GetInAppEvents()
        {
            return await GetOrDefaultList(LiteDbCollections.InAppEvent, "Notification center In-app event", () => new List<InAppEventMetadata>());
        }

        public async Task DeleteInAppEvent(Guid id)
        {
            await DeleteValue(LiteDbCollections.InAppEvent, "Notification center In-app event", id.ToString());
        }

        public async Task<List<SurveyAnswer>> GetSurveyAnswers()
        {
            // Returns all stored survey answers, with an empty list as the fallback.
            return await GetOrDefaultList(LiteDbCollections.Survey, "Surveys answers", () => new List<SurveyAnswer>());
        }
    }
}
