/*
 * Sets LiteDB's global mapping so NetworkAdapterDnsIpAddressesData documents use NetworkAdapterId
 * as their id, and IPAddress values are stored as text.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

public static class NetworkAdapterDnsIpAddressesDataConfigurator
{
    public static void Configure()
    {
        var mapper = BsonMapper.Global;

        mapper.Entity<NetworkAdapterDnsIpAddressesData>()
            .Id(x => x.NetworkAdapterId, autoId: true);

        // A null address is saved as an empty string, and empty or whitespace text reads back as
        // null rather than failing to parse.
        mapper.RegisterType<IPAddress>(
            ip => ip == null ? string.Empty : ip.ToString(),
            bson => !string.IsNullOrWhiteSpace(bson.AsString)
                ? IPAddress.Parse(bson.AsString)
                : null
        );
    }
}
