/*
 * Async contract that reads the ServiceSettings object whole and writes it back whole.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Settings
{
    public interface IServiceSettingsRepository
  {
    Task<ServiceSettings> GetServiceSettings();

    Task UpdateServiceSettings( ServiceSettings settingModel );
  }
}
