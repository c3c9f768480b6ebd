/*
 * Fetches nullable service credentials, either for a location type and user id or with no
 * arguments, deletes them, and tries a refresh whose success is reported as a bool.
 */
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Providers
{
    public interface IServiceCredentialsProvider
    {
        Task<ServiceCredentials?> GetServiceCredentials(LocationType locationType, string userId);

        Task<ServiceCredentials?> GetServiceCredentials();

        Task DeleteServiceCredentials();

        Task<bool> TryRefreshServiceCredentials();
    }
}
