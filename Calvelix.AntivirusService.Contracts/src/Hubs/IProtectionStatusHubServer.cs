/*
 * Server call returning a snapshot of overall protection status with its realtime and scan
 * details.
 */
using Calvelix.AntivirusService.Contracts.Models.ProtectionStatus;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IProtectionStatusHubServer
    {
        Task<ProtectionStatusResponse> GetProtectionStatus();
    }
}
