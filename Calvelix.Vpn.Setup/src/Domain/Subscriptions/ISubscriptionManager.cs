/*
 * Asynchronous contract for a validity check, a triggered check and a nullable expiration
 * DateTime.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Subscriptions
{
    public interface ISubscriptionManager
    {
        Task<bool> IsSubscriptionValid();

        Task InvokeSubscriptionCheck();
        
        Task<DateTime?> GetSubscriptionExpirationDate();
    }
}
