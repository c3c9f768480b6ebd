/*
 * Sets up LiteDB's global mapper so NetworkAdapterConfigurationData is keyed by NetworkAdapterId
 * and IPAddress values are stored as text.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;
public static class NetworkAdapterConfigurationDataConfigurator
{
    public static void Configure()
    {
        BsonMapper mapper = BsonMapper.Global;

        mapper.Entity<NetworkAdapterConfigurationData>()
               .Id(x => x.NetworkAdapterId, true);

        // A null address is written as an empty string, and an empty or whitespace string reads
        // back as null, so null survives a round trip.
        mapper.RegisterType(ip => ip == null
                                        ? string.Empty
                                        : ip.ToString(),
                                    bson => string.IsNullOrWhiteSpace(bson.AsString)
                                        ? null
                                        : IPAddress.Parse(bson.AsString));
    }
}
