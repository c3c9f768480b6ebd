/*
 * Assembles a WireguardConfig for a location from the anycast key and endpoint, a keypair chosen
 * by location type, and a DNS string. The array overload joins the DNS hosts and delegates to the
 * string overload.
 */
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard;

public class WireguardConfigurator : IWireguardConfigurator
{
    private readonly IWireguardAnycast _wireguardAnycast;
    private readonly IWireguardKeys _wireguardKeys;

    public WireguardConfigurator(IWireguardAnycast wireguardAnycast, IWireguardKeys wireguardKeys)
    {
        _wireguardAnycast = wireguardAnycast;
        _wireguardKeys = wireguardKeys;
    }

    public async Task<WireguardConfig> Build(Location location, string[] dnsHosts, string userId, CancellationToken token = default)
    {
        var result = await Build(location, JoinDnsHosts(dnsHosts), userId, token);

        return result;
    }

    public async Task<WireguardConfig> Build(Location location, string dns, string userId, CancellationToken token = default)
    {
        // The three awaited values are fetched one after another, in initializer order. Endpoint,
        // Address and AllowedIps start empty. The server key comes from the transit location when
        // there is one, and from the location itself otherwise.
        var config = new WireguardConfig
        {
            Location = location,
            AnycastPubKey = await _wireguardAnycast.GetAnycastPublicKey(),
            AnycastServerEndpoint = await _wireguardAnycast.TryGetAnycastServerEndpoint(token),
            Keypair = await RetrieveKeypair(location, userId, token),
            WireguardPublicKey = location.TransitLocation?.WireguardPublicKey ?? location.WireguardPublicKey,
            Dns = dns,
            Endpoint = "",
            Address = "",
            AllowedIps = ""
        };

        return config;
    }
    
    private async Task<Keypair> RetrieveKeypair(Location location, string userId, CancellationToken token)
    {
        // Only dedicated-IP locations that carry a DedicatedIpId use the per-user keys. A
        // dedicated-IP location without an id falls through to the general keys.
        if (location.Type == LocationType.DedicatedIp && location.DedicatedIpId != null)
        {
            return await _wireguardKeys.GetDedicatedIpKeys(userId);
        }

        return await _wireguardKeys.GetOrRefreshKeys(token);
    }

    private static string JoinDnsHosts(IEnumerable<string>? dnsHosts)
    {
        // For example, ["a", "b"] becomes "a, b", and null gives an empty string.
        return dnsHosts != null ? string.Join(", ", dnsHosts) : "";
    }
}
