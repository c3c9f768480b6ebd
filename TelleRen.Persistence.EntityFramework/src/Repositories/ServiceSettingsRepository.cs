/*
 * Gives access to the single service settings row through the base class, which adds a default row
 * before any read or update when the table is empty.
 */
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Settings;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    public class ServiceSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<ServiceSettings>(persistenceOptions), IServiceSettingsRepository
    {
        public Task<ServiceSettings> GetServiceSettings()
        {
            return GetSettings();
        }

        /// <summary>
        /// Only these three properties are written; any other value on settingModel is ignored.
        /// </summary>
        public Task UpdateServiceSettings(ServiceSettings settingModel)
        {
            return UpdateSettings(s => s
                .SetProperty(p => p.IsNewService, settingModel.IsNewService)
                .SetProperty(p => p.InitialServiceVersion, settingModel.InitialServiceVersion)
                .SetProperty(p => p.CurrentVersionFirstStartTime, settingModel.CurrentVersionFirstStartTime));
        }
    }
}
