/*
 * Server calls to read the last update date and to start an update or a system update.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IUpdateHubServer
    {
        Task<DateTime?> GetLastUpdateDate();
        Task Update();
        Task SystemUpdate();
    }
}
