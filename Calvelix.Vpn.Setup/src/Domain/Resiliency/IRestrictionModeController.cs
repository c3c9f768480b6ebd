/*
 * Declares three checks; IsRequestValid takes the host IP string that ResolveHostIp returns.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IRestrictionModeController
    {
        Task<bool> IsNetworkAvailable();
        Task<string> ResolveHostIp();
        Task<bool> IsRequestValid(string resolvedHostIp);
    }
}
