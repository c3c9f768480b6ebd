/*
 * Asynchronously stores and reads the subscription expiration date for Windows Security.
 */
namespace TelleRen.Core.Contracts.WindowsSecurity;

public interface IWscConfigurator
{
    Task SetSubscriptionExpirationDate(DateTime dateTime);
    Task<DateTime> GetSubscriptionExpirationDate();
}
