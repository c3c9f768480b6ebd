/*
 * Reads and writes onboarding progress flags, dynamic onboarding task configs and a one-time VPN
 * migration marker, all kept in a single OnboardingSettings record in user settings storage. Every
 * setter goes through SaveSetting, which reads the record, applies one change and saves it under
 * _lock, so concurrent setters do not lose each other's fields. Getters read the record without
 * the lock. Task configs are stored as named JSON strings and are deserialized only when
 * requested.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Newtonsoft.Json;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Onboarding
{
    public class OnboardingRepository : IOnboardingRepository
    {
        private readonly IUserSettingsStorage _storage;

        private readonly AsyncLock _lock = new AsyncLock();

        public OnboardingRepository(IUserSettingsStorage storage)
        {
            _storage = storage;
        }

        public async Task<bool> IsWebcamProtectionOnboardingCompleted()
        {
            return (await GetSettings()).IsWebcamProtectionOnboardingCompleted;
        }

        public async Task SetIsWebcamProtectionOnboardingCompleted(bool value)
        {
            await SaveSetting(delegate(OnboardingSettings s)
            {
                s.IsWebcamProtectionOnboardingCompleted = value;
            });
        }

        public async Task<bool> IsQuarantineAutoDeleteOnboardingCompleted()
        {
            return (await GetSettings()).IsQuarantineAutoDeleteOnboardingCompleted;
        }

        public async Task SetIsQuarantineAutoDeleteOnboardingCompleted(bool value)
        {
            await SaveSetting(delegate(OnboardingSettings s)
            {
                s.IsQuarantineAutoDeleteOnboardingCompleted = value;
            });
        }

        public async Task<bool> AreOnboardingSurveyQuestionsShown()
        {
            return (await GetSettings()).AreOnboardingSurveyQuestionsShown;
        }

        public async Task SetAreOnboardingSurveyQuestionsShown(bool value)
        {
            await SaveSetting(delegate(OnboardingSettings s)
            {
                s.AreOnboardingSurveyQuestionsShown = value;
            });
        }

        public async Task ClearDynamicOnboardingData()
        {
            await SaveSetting(delegate(OnboardingSettings s)
            {
                // Only dynamic-onboarding data is reset. The webcam, quarantine and VPN-migration
                // flags keep their values.
                s.AreOnboardingSurveyQuestionsShown = false;
                s.OnboardingProducts = new List<OnboardingProduct>();
                s.OnboardingTasksConfigs = new List<OnboardingTaskConfig>();
                s.IsSearchUsed = false;
                s.IsFirstVpnConnectionMade = false;
            });
        }

        public async Task<Result<TConfig>> GetOnboardingTaskConfig<TConfig>(string taskName) where TConfig : IOnboardingTaskConfig
        {
            // Matches the name with ordinal string equality and takes the first config that
            // matches. Duplicate names after it are ignored.
            OnboardingTaskConfig taskConfig = (await GetSettings()).OnboardingTasksConfigs.FirstOrDefault((OnboardingTaskConfig c) => c.Name == taskName);
            if (taskConfig == null)
            {
                return Result.Fail("Task with Name '" + taskName + "' not found");
            }
            // Result.Try turns a deserialization exception into a failed Result instead of letting
            // it be thrown.
            return Result.Try<TConfig>(() => JsonConvert.DeserializeObject<TConfig>(taskConfig.Json));
        }

        public async Task SetOnboardingTasksConfigs(List<OnboardingTaskConfig> onboardingTasksConfigs)
        {
            await SaveSetting(delegate(OnboardingSettings s)
            {
                s.OnboardingTasksConfigs = onboardingTasksConfigs;
            });
        }

        public async Task<bool> GetIsSearchUsed()
        {
            return (await GetSettings()).IsSearchUsed;
        }

        public async Task SetIsSearchUsed(bool isSearchUsed)
        {
            await SaveSetting(delegate(OnboardingSettings settings)
            {
                settings.IsSearchUsed = isSearchUsed;
            });
        }

        public async Task SetIsFirstVpnConnectionMade(bool isFirstVpnConnectionMade)
        {
            await SaveSetting(delegate(OnboardingSettings settings)
            {
                settings.IsFirstVpnConnectionMade = isFirstVpnConnectionMade;
            });
        }

        public async Task<bool> GetIsFirstVpnConnectionMade()
        {
            return (await GetSettings()).IsFirstVpnConnectionMade;
        }

        public async Task MigrateVpnPrecondition()
        {
            // Once the marker is set the migration never runs again. The check reads settings
            // outside the lock.
            if ((await GetSettings()).IsVpnOnboardingPreconditionMigrated)
            {
                return;
            }
            bool isFirstVpnConnectionMade = false;
            UserSettings userSettings = await _storage.GetUserSettings();
            // Any saved recent location counts as proof that a VPN connection was made earlier.
            // Null user settings, a null list or an empty list all leave the value false.
            if (userSettings?.RecentLocations != null && userSettings.RecentLocations.Any())
            {
                isFirstVpnConnectionMade = true;
            }
            // Both fields are written in one locked save, so the result and the marker cannot be
            // stored separately.
            await SaveSetting(delegate(OnboardingSettings settings)
            {
                settings.IsFirstVpnConnectionMade = isFirstVpnConnectionMade;
                settings.IsVpnOnboardingPreconditionMigrated = true;
            });
        }

        private async Task SaveSetting(global::System.Action<OnboardingSettings> update)
        {
            // Read, update and save happen inside one lock hold, so each setter sees the changes
            // of the one before it.
            using (await _lock.LockAsync())
            {
                OnboardingSettings onboardingSettings = await _storage.GetOnboardingSettings();
                update(onboardingSettings);
                await _storage.SaveOnboardingSettings(onboardingSettings);
            }
        }

        private async Task<OnboardingSettings> GetSettings()
        {
            return await _storage.GetOnboardingSettings();
        }
    }
}
