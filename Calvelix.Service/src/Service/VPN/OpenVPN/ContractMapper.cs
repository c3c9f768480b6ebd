using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.Vpn;

namespace Calvelix.Service.VPN.OpenVPN;

/// <summary>
/// Maps the service's OpenVPN entry to the OpenVPN library's connection.
/// </summary>
public static class ContractMapper
{
    public static OpenVpnConnection Map(OpenVpnEntry entry, string configPath)
    {
        return new OpenVpnConnection(configPath, entry.UserName, entry.Password)
        {
            Tag = entry.Tag,
            DnsHosts = entry.DnsHosts
        };
    }
}
