/*
 * Path, password and open-retry count the database factory uses to open a LiteDB file.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;

public record PersistenceOptions
{
    public required string DbFilePath { get; init; }
    public required string DbPassword { get; init; }
    public required int ConnectionCreationRetryCount { get; init; }
}
