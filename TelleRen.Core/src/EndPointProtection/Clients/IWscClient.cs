using System;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IWscClient
{
    Task<DateTime> GetSubscriptionExpirationDate();
    /// <summary>
    /// Setting the date changes what Windows Security Center is told.
    /// </summary>
    Task SetSubscriptionExpirationDate(DateTime expirationDate);
}
