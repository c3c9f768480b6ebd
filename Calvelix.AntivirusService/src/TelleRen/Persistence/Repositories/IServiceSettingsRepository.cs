/*
 * Reads service settings and records whether the service is new and which version it started with.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace TelleRen.Persistence.Repositories
{
    public interface IServiceSettingsRepository
    {
        Task<ServiceSettings> GetServiceSettings();

        Task UpdateServiceSettings(bool isNewService, string initialServiceVersion);
    }
}
