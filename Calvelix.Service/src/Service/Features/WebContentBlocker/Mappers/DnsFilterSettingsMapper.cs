/*
 * Converts DNS filter settings between the service model and the persistence record. The model
 * groups each address with its port in an endpoint object, while the record stores them as flat
 * fields.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class DnsFilterSettingsMapper
{
    /// <summary>
    /// Flattens the listener endpoint and the DNS resolver endpoint into separate address and port
    /// fields. The web category flags are copied unchanged.
    /// </summary>
    public static DnsFilterSettingsData MapToData(this Calvelix.Service.Features.WebContentBlocker.Models.DnsFilterSettings model)
    {
        return new DnsFilterSettingsData()
        {
            ListenerEndpointAddressIpv4 = model.ListenerEndpointIpv4.IpAddress,
            ListenerEndpointPort = model.ListenerEndpointIpv4.Port,
            WebCategoryBitwiseFlags = model.WebCategoryBitwiseFlags,
            DnsResolverIpAddressIpv4 = model.DnsResolverIpAddress.IpAddress,
            DnsResolverPort = model.DnsResolverIpAddress.Port,
        };
    }

    public static Calvelix.Service.Features.WebContentBlocker.Models.DnsFilterSettings MapToModel(this DnsFilterSettingsData model)
    {
        // Rebuilds the two endpoint objects from the flat pairs, so MapToData followed by
        // MapToModel gives back the same address, port and flag values.
        return new Calvelix.Service.Features.WebContentBlocker.Models.DnsFilterSettings()
        {
            ListenerEndpointIpv4 = new()
            {
                IpAddress = model.ListenerEndpointAddressIpv4,
                Port = model.ListenerEndpointPort
            },
            WebCategoryBitwiseFlags = model.WebCategoryBitwiseFlags,
            DnsResolverIpAddress = new()
            {
                IpAddress = model.DnsResolverIpAddressIpv4,
                Port = model.DnsResolverPort
            },
        };
    }
}
