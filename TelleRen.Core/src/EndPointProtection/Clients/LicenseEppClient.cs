/*
 * Reads the license expiration date and installs a new license file through the configuration
 * service's connected client.
 */
using System.Globalization;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class LicenseEppClient : ILicenseClient
{
    private readonly ConnectedClient<IConfiguration> _client;

    public LicenseEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForConfigurator();
    }

    public async Task<System.DateTime> GetLicenseExpirationDate()
    {
        // Parses inside the Get delegate with the invariant culture, so the result does not depend
        // on the machine locale; malformed text throws within that call.
        return await _client.Get(c => System.DateTime.Parse(c.LicenseExpirationDate(), CultureInfo.InvariantCulture));
    }

    public async Task UpdateLicense(string newLicensePath)
    {
        await _client.Execute(c => c.UpdateOemLicense(newLicensePath));
    }
}
