using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Settings;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    public class ServiceSettingsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<ServiceSettings>(persistenceOptions), IServiceSettingsRepository
    {
        /// <summary>
        /// Creates the settings row with defaults on first call.
        /// </summary>
        public Task<ServiceSettings> GetServiceSettings()
        {
            return GetSettings();
        }
    }
}
