using LiteDB;
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

public static class DnsFilterSettingsConfigurator
{
    /// <summary>
    /// Registers on BsonMapper.Global, so these mappings apply to every collection in the process.
    /// </summary>
    public static void Configure()
    {
        // For example, 1.5 seconds is stored as 15000000.
        BsonMapper mapper = BsonMapper.Global;

        // Map IPAddress to BSON as a string
        mapper.RegisterType(
          ip => ip.ToString(),
          bson => IPAddress.Parse(bson.AsString));

        // Map TimeSpan to BSON as a BsonInt64 (Ticks)
        mapper.RegisterType(
          ts => ts.Ticks,
          bson => TimeSpan.FromTicks(bson.AsInt64));
    }
}
