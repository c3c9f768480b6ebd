/*
 * Keeps the user's antivirus startup preferences and a flag saying they still need to be
 * synchronized, in user settings storage. Setting preferences always raises the flag, and delete
 * removes the whole settings record. No lock is used, so a write reads the record, changes it and
 * saves it with nothing held.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Onboarding.Antivirus
{
    public class AntivirusStartupSettingsRepository : IAntivirusStartupSettingsRepository
    {
        private readonly IUserSettingsStorage _storage;

        public AntivirusStartupSettingsRepository(IUserSettingsStorage storage)
        {
            _storage = storage;
        }

        public async Task SetAntivirusProtectionStartupPreferences(AntivirusProtectionStartupPreferences preferences)
        {
            await SaveSetting(delegate(AntivirusStartupSettings s)
            {
                // Each new set of preferences marks synchronization as required again, even if the
                // values did not change.
                s.IsAntivirusPreferencesSynchronizationRequired = true;
                s.AntivirusProtectionStartupPreferences = preferences;
            });
        }

        public async Task<bool> GetIsAntivirusPreferencesSynchronizationRequired()
        {
            return (await GetSettings()).IsAntivirusPreferencesSynchronizationRequired;
        }

        public async Task<AntivirusProtectionStartupPreferences> GetAntivirusProtectionStartupPreferences()
        {
            return (await GetSettings()).AntivirusProtectionStartupPreferences;
        }

        public async Task DeleteAntivirusProtectionStartupPreferences()
        {
            // Storage is asked to delete only when a settings record currently exists.
            if ((await GetSettings()) != null)
            {
                await _storage.DeleteAntivirusStartupSettings();
            }
        }

        private async Task SaveSetting(Action<AntivirusStartupSettings> update)
        {
            AntivirusStartupSettings antivirusStartupSettings = await GetSettings();
            // The update mutates the fetched object in place, and that same object is then saved.
            update(antivirusStartupSettings);
            await _storage.Save(antivirusStartupSettings);
        }

        private async Task<AntivirusStartupSettings> GetSettings()
        {
            return await _storage.GetAntivirusStartupSettings();
        }
    }
}
