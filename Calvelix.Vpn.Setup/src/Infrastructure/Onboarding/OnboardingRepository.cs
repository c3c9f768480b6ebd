/*
 * Reads and writes onboarding completion flags kept in the user settings storage. Each getter
 * loads the whole onboarding settings object and returns one flag from it. Each setter goes
 * through a load-modify-save helper, so other flags in the same object keep their stored values.
 * Nothing is cached: every call reads from storage.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Onboarding
{
    public class OnboardingRepository : IOnboardingRepository
    {
        private readonly IUserSettingsStorage storage;

        public OnboardingRepository(IUserSettingsStorage storage)
        {
            this.storage = storage;
        }

        public async Task<bool> IsWebcamProtectionOnboardingCompleted()
        {
            var onboardingSettings = await GetOnboardingSettings();
            return onboardingSettings.IsWebcamProtectionOnboardingCompleted;
        }

        public async Task SetIsWebcamProtectionOnboardingCompleted(bool value)
        {
            await UpdateOnboardingSettings(settings => settings.IsWebcamProtectionOnboardingCompleted = value);
        }

        public async Task<bool> IsQuarantineAutoDeleteOnboardingCompleted()
        {
            var onboardingSettings = await GetOnboardingSettings();
            return onboardingSettings.IsQuarantineAutoDeleteOnboardingCompleted;
        }

        public async Task SetIsQuarantineAutoDeleteOnboardingCompleted(bool value)
        {
            await UpdateOnboardingSettings(settings => settings.IsQuarantineAutoDeleteOnboardingCompleted = value);
        }

        /// <summary>
        /// Re-reads the settings immediately before applying the change, so the saved object
        /// carries the latest stored values of every field except the one the action sets.
        /// </summary>
        private async Task UpdateOnboardingSettings(
            [NotNull] Action<OnboardingSettings> updateAction)
        {
            var settings = await storage.GetOnboardingSettings();
            updateAction(settings);
            await storage.SaveOnboardingSettings(settings);
        }

        /// <summary>
        /// Thin wrapper so the getters share one read path with no extra processing.
        /// </summary>
        private async Task<OnboardingSettings> GetOnboardingSettings()
        {
            return await storage.GetOnboardingSettings();
        }
    }
}
