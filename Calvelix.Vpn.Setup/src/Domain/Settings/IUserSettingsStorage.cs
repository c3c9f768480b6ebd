/*
 * Declares async persistence for user settings and related records: dialog, onboarding and user
 * settings, multi-hop location data, feature feedback, network profiles, unremovable threats and
 * survey answers. Save is overloaded by argument type, while onboarding settings and multi-hop
 * data use separately named save methods.
 */
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Survey;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus;

namespace Calvelix.Domain.Settings
{
    public interface IUserSettingsStorage
    {
        Task<DialogSettings> GetDialogSettings();
        /// <summary>
        /// GetUserSettings accepts an optional Action, null by default, which is named for use on
        /// error.
        /// </summary>
        Task<UserSettings> GetUserSettings(Action actionOnError = null);

        Task<List<MultiHopLocationData>> GetMultiHopLocationData();
        /// <summary>
        /// Multi-hop data is looked up by entry location type plus entry and exit Guids, but
        /// deleted by its own Guid id.
        /// </summary>
        Task<MultiHopLocationData> FindMultiHopLocationData(OptimalLocationType entryLocationType,
            Guid entryLocationId, Guid exitLocationId);

        Task Save(UserSettings settings);

        Task<FeatureFeedbackEntry> GetFeatureFeedback(string featureName);

        Task Save(FeatureFeedbackEntry featureFeedback);

        Task Save(DialogSettings settings);

        Task<OnboardingSettings> GetOnboardingSettings();

        Task<NetworkProfile> GetNetworkProfile(string id);

        Task Save(NetworkProfile profile);

        Task<UnremovableThreat> GetUnremovableThreat(string threatName);

        Task<List<SurveyAnswer>> GetSurveyAnswers();

        Task Save(SurveyAnswer surveyAnswer);

        Task Save(UnremovableThreat unremovableThreat);

        Task SaveOnboardingSettings(OnboardingSettings settings);

        Task SaveMultiHopLocationData(MultiHopLocationData data);
        Task DeleteMultiHopLocationData(Guid id);
        
    }
}
