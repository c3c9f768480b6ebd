/*
 * Converts persisted network adapter configuration data into the networking model. Most fields are
 * assigned as they are. The integer adapter type is checked against the NetworkAdapterTypes enum,
 * and each profile entry is rebuilt as the model's profile type. Both namespaces define a
 * NetworkAdapterProfileConfiguration class, so those types are written with their full names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Vpn.Setup.Mappers
{
    public static class NetworkAdapterMapper
    {
        public static NetworkAdapterConfiguration ToInternal(this NetworkAdapterConfigurationData data)
        {
            return new NetworkAdapterConfiguration
            {
                NetworkAdapterId = data.NetworkAdapterId,
                NetworkAdapterName = data.NetworkAdapterName,
                NetworkAdapterType = MapNetworkAdapterTypeToEnum(data.NetworkAdapterType),
                PreferredDnsIpAddressIpv4 = data.PreferredDnsIpAddressIpv4,
                AlternativeDnsIpAddressIpv4 = data.AlternativeDnsIpAddressIpv4,
                DnsAddressesFromDhcp = data.DnsAddressesFromDhcp,
                ProfilesConfigurations = MapProfileConfigurationToModel(data.ProfilesConfigurations)
            };
        }

        private static NetworkAdapterTypes MapNetworkAdapterTypeToEnum(int type)
        {
            // A plain cast would accept any integer, for example turning an unknown value into an
            // enum value with no named member. Checking with IsDefined makes bad stored data fail
            // here with ArgumentOutOfRangeException instead.
            if (!Enum.IsDefined(typeof(NetworkAdapterTypes), type))
            {
                throw new ArgumentOutOfRangeException(nameof(type), $"Invalid value for NetworkAdapterTypes: {type}");
            }
            return (NetworkAdapterTypes)type;
        }

        private static List<Calvelix.Infrastructure.Networking.NetworkAdapters.Models.NetworkAdapterProfileConfiguration> MapProfileConfigurationToModel(List<Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.NetworkAdapterProfileConfiguration> configurations)
        {
            // An empty list maps to an empty list. A null list makes Select throw
            // ArgumentNullException, which aborts the whole ToInternal call.
            return configurations.Select(x =>
                    new Calvelix.Infrastructure.Networking.NetworkAdapters.Models.NetworkAdapterProfileConfiguration
                    {
                        ProfileId = x.ProfileId,
                        NameServers = x.NameServers
                    })
                .ToList();
        }
    }
}
