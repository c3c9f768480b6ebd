/*
 * Reads the time of the last antivirus update from the stored antivirus settings through the
 * injected repository.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Providers.Interfaces;

namespace Calvelix.AntivirusService.Providers
{
    public class AntivirusLastUpdateProvider : ILastUpdateProvider
    {
        private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;

        public AntivirusLastUpdateProvider(IAntivirusSettingsRepository antivirusSettingsRepository)
        {
            _antivirusSettingsRepository = antivirusSettingsRepository;
        }

        public async Task<DateTime> GetLastUpdateTime()
        {
            var antivirusSettings = await _antivirusSettingsRepository.GetAntivirusSettings();

            // When no update date has been stored, this returns default(DateTime), that is
            // DateTime.MinValue, instead of null, so callers must read that value as "never
            // updated".
            return antivirusSettings.LastUpdateDate ?? default;
        }
    }
}
