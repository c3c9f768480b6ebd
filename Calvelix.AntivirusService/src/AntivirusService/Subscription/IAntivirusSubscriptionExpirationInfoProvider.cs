/*
 * Asynchronous subscription checks: whether one is set, whether it has expired, and the days left
 * as an unsigned count.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Subscription
{
    public interface IAntivirusSubscriptionExpirationInfoProvider
    {
        Task<bool> IsSet();

        Task<bool> IsExpired();

        Task<uint> GetDaysUntilExpiration();
    }
}
