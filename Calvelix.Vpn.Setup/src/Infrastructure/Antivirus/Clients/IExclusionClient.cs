/*
 * Asynchronous contract that reads exclusions as a List and writes them back from any IEnumerable
 * of Exclusion.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IExclusionClient
    {
        Task<List<Exclusion>> GetExclusions();
        
        Task SetExclusions(IEnumerable<Exclusion> exclusions);
    }
}
