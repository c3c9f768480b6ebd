/*
 * Converts one network adapter's DNS server settings between the service model and the persistence
 * data class, in both directions. Each direction copies the same six properties one to one, with
 * no checks or conversions. Any null values, including the optional IPv6 addresses, pass through
 * unchanged.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class NetworkAdapterDnsIpAddressesMapper
{
    public static NetworkAdapterDnsIpAddressesData MapToData(this NetworkAdapterDnsIpAddresses model)
    {
        return new NetworkAdapterDnsIpAddressesData()
        {
            NetworkAdapterId = model.NetworkAdapterId,
            NetworkAdapterIndex = model.NetworkAdapterIndex,
            PreferredDnsIpAddressIpv4 = model.PreferredDnsIpAddressIpv4,
            AlternativeDnsIpAddressIpv4 = model.AlternativeDnsIpAddressIpv4,
            PreferredDnsIpAddressIpv6 = model.PreferredDnsIpAddressIpv6,
            AlternativeDnsIpAddressIpv6 = model.AlternativeDnsIpAddressIpv6,
        };
    }

    /// <summary>
    /// This is the reverse of MapToData. No validation is done, so whatever the stored data holds
    /// reaches the model as it is.
    /// </summary>
    public static NetworkAdapterDnsIpAddresses MapToModel(this NetworkAdapterDnsIpAddressesData data)
    {
        return new NetworkAdapterDnsIpAddresses()
        {
            NetworkAdapterId = data.NetworkAdapterId,
            NetworkAdapterIndex = data.NetworkAdapterIndex,
            PreferredDnsIpAddressIpv4 = data.PreferredDnsIpAddressIpv4,
            AlternativeDnsIpAddressIpv4 = data.AlternativeDnsIpAddressIpv4,
            PreferredDnsIpAddressIpv6 = data.PreferredDnsIpAddressIpv6,
            AlternativeDnsIpAddressIpv6 = data.AlternativeDnsIpAddressIpv6,
        };
    }
}
