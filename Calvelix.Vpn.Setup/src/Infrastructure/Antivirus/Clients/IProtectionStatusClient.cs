/*
 * Asynchronous contract that returns one ProtectionStatusResponse per call.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models.ProtectionStatus;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IProtectionStatusClient
    {
        Task<ProtectionStatusResponse> GetProtectionStatus();
    }
}
