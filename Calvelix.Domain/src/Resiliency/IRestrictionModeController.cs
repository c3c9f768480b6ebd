/*
 * Declares host IP resolution, request validation against a resolved IP, and domain availability
 * checks with a retry count.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IRestrictionModeController
    {
        Task<bool> IsRequestValid(string resolvedHostIp);

        Task<bool> IsDomainAvailable(string domain, int retries);

        Task<string> ResolveHostIp();
    }
}
