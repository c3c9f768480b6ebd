/*
 * Generates an OpenVPN configuration string from an entry, and deletes configuration files.
 */
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;

namespace Calvelix.Service.VPN.OpenVPN;

public interface IOpenVpnConfig
{
    Task<string> Generate(OpenVpnEntry connection);
    public void DeleteOpenVpnConfigFilesSafely();
}
