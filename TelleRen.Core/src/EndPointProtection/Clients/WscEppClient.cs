using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// The subscription expiry the engine reports to Windows Security Center.
/// </summary>
public class WscEppClient : IWscClient
{
    private readonly ConnectedClient<IConfiguration> _client;

    public WscEppClient(IConnectedClientProvider connectedClientProvider)
    {
        // Uses the general configuration feature; the expiry is a plain property, read and written
        // through Get and Execute.
        _client = connectedClientProvider.ForConfigurator();
    }

    public async Task<DateTime> GetSubscriptionExpirationDate()
    {
        return await _client.Get(c => c.SubscriptionExpirationDate);
    }

    public async Task SetSubscriptionExpirationDate(DateTime expirationDate)
    {
        await _client.Execute(c => c.SubscriptionExpirationDate = expirationDate);
    }
}
