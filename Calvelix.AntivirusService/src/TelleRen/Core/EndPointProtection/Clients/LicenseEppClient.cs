/*
 * Reads the license expiry and installs a new license through the configuration service, via the
 * connection-ensuring wrapper.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class LicenseEppClient : ILicenseClient
    {
        private readonly ConnectedClient<Dalrotia.EndpointProtection.IConfiguration> _client;

        public LicenseEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _client = connectedClientProvider.ForConfigurator();
        }

        public Task<DateTime> GetLicenseExpirationDate()
        {
            // The service returns text, parsed with the current culture; unparseable text faults
            // the returned task with a FormatException.
            return _client.Using(x => DateTime.Parse(x.LicenseExpirationDate()));
        }

        public Task UpdateLicense(string newLicensePath)
        {
            return _client.Using(avScanner => avScanner.UpdateLicense(newLicensePath));
        }
    }
}
