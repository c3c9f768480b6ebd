/*
 * Contract for opening a LiteDB database in shared or direct connection mode.
 */
using LiteDB;
using Calvelix.Persistence.LiteDb.Options;

namespace Calvelix.Persistence.LiteDb.Factories;

public interface IDatabaseFactory
{
    ILiteDatabase CreateShared(PersistenceOptions options);
    ILiteDatabase CreateDirect(PersistenceOptions options);
}
