/*
 * Server calls reporting whether the antivirus and the realtime protection have initialized.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IEngineHubServer
    {
        Task<bool> IsAntivirusInitialized();
        Task<bool> IsRealtimeProtectionInitialized();
    }
}
