/*
 * Server calls to read the exclusion list and to set it from an array.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IExclusionHubServer
    {
        Task<List<Exclusion>> GetExclusions();
        Task SetExclusions(Exclusion[] exclusions);
    }
}
