/*
 * Asynchronous contract that returns one boolean initialization check.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IEngineClient
    {
        Task<bool> IsRealtimeProtectionInitialized();
    }
}
