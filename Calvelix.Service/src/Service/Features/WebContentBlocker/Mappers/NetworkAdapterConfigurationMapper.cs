/*
 * Converts network adapter DNS configuration between the networking model and its persistence
 * record, in both directions. The adapter type is stored as an integer and validated when it is
 * read back. Each adapter's per-profile name server settings are rebuilt element by element,
 * because the model and persistence sides use two different classes with the same name. The alias
 * at the top makes the bare name refer to the networking model.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using NetworkAdapterProfileConfiguration = Calvelix.Infrastructure.Networking.NetworkAdapters.Models.NetworkAdapterProfileConfiguration;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class NetworkAdapterConfigurationMapper
{
    /// <summary>
    /// Writing casts the enum to int without any check, so every enum value is stored. Only the
    /// read path rejects numbers that are not defined.
    /// </summary>
    public static NetworkAdapterConfigurationData MapToData(this NetworkAdapterConfiguration model)
    {
        return new NetworkAdapterConfigurationData()
        {
            NetworkAdapterId = model.NetworkAdapterId,
            NetworkAdapterName = model.NetworkAdapterName,
            NetworkAdapterType = (int)model.NetworkAdapterType,
            PreferredDnsIpAddressIpv4 = model.PreferredDnsIpAddressIpv4,
            AlternativeDnsIpAddressIpv4 = model.AlternativeDnsIpAddressIpv4,
            DnsAddressesFromDhcp = model.DnsAddressesFromDhcp,
            ProfilesConfigurations = ConvertProfileConfiguration(model.ProfilesConfigurations)
        };
    }
    
    public static NetworkAdapterConfiguration MapToModel(this NetworkAdapterConfigurationData data)
    {
        return new NetworkAdapterConfiguration()
        {
            NetworkAdapterId = data.NetworkAdapterId,
            NetworkAdapterName = data.NetworkAdapterName,
            NetworkAdapterType = ConvertToEnum(data.NetworkAdapterType),
            PreferredDnsIpAddressIpv4 = data.PreferredDnsIpAddressIpv4,
            AlternativeDnsIpAddressIpv4 = data.AlternativeDnsIpAddressIpv4,
            DnsAddressesFromDhcp = data.DnsAddressesFromDhcp,
            ProfilesConfigurations = ConvertProfileConfigurationData(data.ProfilesConfigurations)
        };
    }
    
    /// <summary>
    /// Throws ArgumentOutOfRangeException for a number that matches no named member, for example a
    /// stored 99 when no member has that value. A bad record therefore fails here instead of
    /// producing an unnamed enum value.
    /// </summary>
    private static NetworkAdapterTypes ConvertToEnum(int type)
    {
        if (!Enum.IsDefined(typeof(NetworkAdapterTypes), type))
        {
            throw new ArgumentOutOfRangeException(nameof(type), $"Invalid value for NetworkAdapterTypes: {type}");
        }
        return (NetworkAdapterTypes)type;
    }
    
    /// <summary>
    /// Keeps the list order, and an empty list maps to an empty list. A null list makes Select
    /// throw ArgumentNullException.
    /// </summary>
    private static List<NetworkAdapterProfileConfiguration> ConvertProfileConfigurationData(List<Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.NetworkAdapterProfileConfiguration> profiles)
    {
        return profiles.Select(p => new NetworkAdapterProfileConfiguration
        {
            ProfileId = p.ProfileId,
            NameServers = p.NameServers
        }).ToList();
    }
    
    private static List<Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.NetworkAdapterProfileConfiguration> ConvertProfileConfiguration(List<NetworkAdapterProfileConfiguration> profiles)
    {
        return profiles.Select(p => new Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.NetworkAdapterProfileConfiguration
        {
            ProfileId =p.ProfileId,
            NameServers = p.NameServers
        }).ToList();
    }
    
}
