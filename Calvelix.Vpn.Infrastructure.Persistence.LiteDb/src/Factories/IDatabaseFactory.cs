/*
 * Creates LiteDB database handles from PersistenceOptions, opened with either a direct or a shared
 * connection.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;

public interface IDatabaseFactory
{
    ILiteDatabase CreateDirect(PersistenceOptions options);
    ILiteDatabase CreateShared(PersistenceOptions options);
}
