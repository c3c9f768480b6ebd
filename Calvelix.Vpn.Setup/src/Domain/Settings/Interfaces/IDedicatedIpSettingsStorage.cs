/*
 * Asynchronous storage contract for dedicated IP Location records. Lookup takes nullable integer
 * ids, records are saved one at a time and removed by id, and a boolean flag can be read and set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IDedicatedIpSettingsStorage
    {
        Task<List<Location>> GetDedicatedIpLocations(IEnumerable<int?> dedicatedIpIds);

        Task SaveDedicatedIpLocation(Location location);

        Task RemoveDedicatedIpLocations(int dedicatedIpId);

        Task<bool> GetIsDedicatedIpInfoShown();

        Task SaveIsDedicatedIpInfoShown();
    }
}
