/*
 * Converts a network adapter endpoint between the service model and its stored form. The nested
 * IpEndpoint is flattened into separate address and port fields, and the adapter type enum is
 * stored as its integer value. Reading back checks that integer before casting it to the enum.
 */
using Calvelix.Service.Features.WebContentBlocker.Enums;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class NetworkAdapterEndpointMapper
{
    public static NetworkAdapterEndpointData MapToData(this NetworkAdapterEndpoint model)
    {
        return new NetworkAdapterEndpointData()
        {
            EndpointIpAddress = model.Endpoint.IpAddress,
            EndpointPort = model.Endpoint.Port,
            NetworkAdapterType = (int)model.Type,
        };
    }

    public static NetworkAdapterEndpoint MapToModel(this NetworkAdapterEndpointData model)
    {
        // An integer with no named NetworkAdapterTypes member throws here rather than being cast
        // into an unnamed enum value.
        if (!Enum.IsDefined(typeof(NetworkAdapterTypes), model.NetworkAdapterType))
        {
            throw new ArgumentOutOfRangeException(nameof(model), $"Invalid value for NetworkAdapterTypes: {model.NetworkAdapterType}");
        }

        var result = new NetworkAdapterEndpoint()
        {
            Type = (NetworkAdapterTypes)model.NetworkAdapterType,
            Endpoint = new IpEndpoint()
            {
                IpAddress = model.EndpointIpAddress,
                Port = model.EndpointPort,
            },
        };

        return result;
    }
}
