/*
 * Declares storage for grouped settings records: user, dialog, onboarding, antivirus and startup
 * settings, network profiles, feedback, survey answers, threats, multi-hop data and notification
 * categories. Most records are written through Save overloads chosen at compile time by argument
 * type. They are read through typed getters keyed by a string, Guid, name or enum.
 */
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Survey;
using Calvelix.Domain.Settings.Notifications;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Calvelix.Domain.Settings
{
    public interface IUserSettingsStorage
    {
        Task Save(UserSettings settings);
        Task Save(FeatureFeedbackEntry featureFeedback);
        Task Save(DialogSettings settings);
        Task Save(NetworkProfile profile);
        Task Save(SurveyAnswer surveyAnswer);
        Task Save(UnremovableThreat unremovableThreat);
        Task SaveOnboardingSettings(OnboardingSettings settings);
        Task SaveMultiHopLocationData(MultiHopLocationData data);
        Task Save(AntivirusSettings settings);
        Task Save(AntivirusStartupSettings settings);

        Task<AntivirusStartupSettings> GetAntivirusStartupSettings();
        Task DeleteAntivirusStartupSettings();
        Task<DialogSettings> GetDialogSettings();
        /// <summary>
        /// actionOnError defaults to null, so callers that pass nothing supply no error callback.
        /// </summary>
        Task<UserSettings> GetUserSettings(Action actionOnError = null);
        Task<List<MultiHopLocationData>> GetMultiHopLocationData();
        /// <summary>
        /// Lookup uses the entry OptimalLocationType together with the entry and exit location
        /// Guids, while deletion below uses a single Guid.
        /// </summary>
        Task<MultiHopLocationData> FindMultiHopLocationData(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId);
        Task<FeatureFeedbackEntry> GetFeatureFeedback(string featureName);
        Task<OnboardingSettings> GetOnboardingSettings();
        Task<NetworkProfile> GetNetworkProfile(string id);
        Task<UnremovableThreat> GetUnremovableThreat(string threatName);
        Task<SurveyAnswer> GetSurveyAnswer(Guid surveyId);
        Task<AntivirusSettings> GetAntivirusSettings();
        Task DeleteMultiHopLocationData(Guid id);
        Task<NotificationCategory> GetNotificationCategory(NotificationCategoryType categoryType);
        Task<List<NotificationCategory>> GetNotificationCategories();
        /// <summary>
        /// One method covers both adding and updating a category; reads are by
        /// NotificationCategoryType or as a full list.
        /// </summary>
        Task AddOrUpdateNotificationCategory(NotificationCategory notificationCategory);
    }
}
