using Microsoft.Data.Sqlite;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.FluentMigrator.Migrating;

namespace TelleRen.Persistence.Tests;

/// <summary>
/// A temporary SQLite file that the project's migrations bring up to a given version.
/// </summary>
public sealed class TempDatabase : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"antivirus-{Guid.NewGuid():N}.db");

    /// <summary>
    /// A null version migrates up to the latest migration; otherwise the migrator stops at the
    /// given version.
    /// </summary>
    public TempDatabase(long? version = null)
    {
        Options = new PersistenceOptions(_path);
        Migrator = new SqliteDbMigrator(Options);
        if (version == null)
        {
            Migrator.MigrateUp();
        }
        else
        {
            Migrator.MigrateUp(version.Value);
        }
    }

    public PersistenceOptions Options { get; }

    public SqliteDbMigrator Migrator { get; }

    public SqliteConnection Open()
    {
        // Pooling is off so the file handle closes with this connection; a pooled handle would
        // keep the file open and make the delete in Dispose fail.
        var connection = new SqliteConnection($"Data Source={_path};Pooling=False;");
        connection.Open();
        return connection;
    }

    public void Dispose()
    {
        // Pooled connections opened elsewhere on this file must be released first, or File.Delete
        // can fail while they still hold the file.
        SqliteConnection.ClearAllPools();
        File.Delete(_path);
    }
}

public class FixedTimeProvider(DateTime nowUtc) : Calvelix.Utilities.Timing.ITimeProvider
{
    public DateTime Now() => nowUtc.ToLocalTime();
    public DateTime NowUtc() => nowUtc;
    public DateTimeOffset NowUtcWithOffset() => new(nowUtc);
    public DateTime Today() => nowUtc.Date;
    public DateTime UnixStartTime() => DateTime.UnixEpoch;
}
