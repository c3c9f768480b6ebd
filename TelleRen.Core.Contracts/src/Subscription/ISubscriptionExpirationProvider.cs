/*
 * Asynchronously reports whether the subscription has expired.
 */
using System.Threading.Tasks;

namespace TelleRen.Core.Contracts.Subscription;

public interface ISubscriptionExpirationProvider
{
    Task<bool> IsExpired();
}
