/*
 * Settings for opening the database: file path, password, UTC date storage and connection retry
 * count.
 */
namespace Calvelix.Persistence.LiteDb.Options
{
    public record PersistenceOptions
    {
        public required string DbFileName { get; init; }
        public required string DbPassword { get; init; }
        public required bool UseUtcDates { get; init; }
        public required int ConnectionCreationRetryCount { get; init; }
    }
}
