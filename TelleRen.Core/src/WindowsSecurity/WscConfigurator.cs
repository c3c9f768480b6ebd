using System;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.WindowsSecurity;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.WindowsSecurity;

/// <summary>
/// Passes the subscription expiration date to and from the WSC client unchanged.
/// </summary>
public class WscConfigurator : IWscConfigurator
{
    private readonly IWscClient _wscClient;

    public WscConfigurator(IWscClient wscClient)
    {
        _wscClient = wscClient;
    }

    public Task SetSubscriptionExpirationDate(DateTime dateTime) => _wscClient.SetSubscriptionExpirationDate(dateTime);

    public Task<DateTime> GetSubscriptionExpirationDate() => _wscClient.GetSubscriptionExpirationDate();
}
