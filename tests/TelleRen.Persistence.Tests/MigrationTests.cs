using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.EntityFramework.Contexts;
using TelleRen.Persistence.EntityFramework.Repositories;
using Xunit;

namespace TelleRen.Persistence.Tests;

public class MigrationTests
{
    /// <summary>
    /// The database is built by the migrations, so every column the EF model maps but they never
    /// create is listed.
    /// </summary>
    [Fact]
    public void MigrateUp_CreatesEveryTableAndColumnThatTheEfModelMaps()
    {
        using var db = new TempDatabase();
        using var context = new AntivirusContext(db.Options);
        using var connection = db.Open();

        var missing = new List<string>();
        foreach (var entityType in context.Model.GetEntityTypes())
        {
            var table = entityType.GetTableName();
            using var command = connection.CreateCommand();
            // SQLite's table-info function returns one row per column, with the name first; the
            // table name goes in as a parameter.
            command.CommandText = "SELECT name FROM pragma_table_info($table)";
            command.Parameters.AddWithValue("$table", table);
            var columns = new HashSet<string>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add(reader.GetString(0));
                }
            }

            missing.AddRange(entityType.GetProperties()
                .Select(p => p.GetColumnName())
                .Where(column => !columns.Contains(column))
                .Select(column => $"{table}.{column}"));
        }

        // Missing columns from all tables are collected first, so one failure lists them all.
        Assert.Empty(missing);
    }

    [Fact]
    public async Task MigrateUp_FromAnOlderDatabase_KeepsStoredSettings()
    {
        // Version 31 still holds the external-device flag on AntivirusSettings and a NOT NULL
        // RealtimeProtectionStatus; 32 and 33 rebuild and move them.
        using var db = new TempDatabase(version: 31);
        // Rows go in as raw SQL because the repositories map the newest schema, not the one at
        // version 31.
        using (var connection = db.Open())
        {
            using var command = connection.CreateCommand();
            command.CommandText = "INSERT INTO AntivirusSettings (RealtimeProtectionStatus, ShouldTurnOnExternalDeviceNotificationOnStartUp) VALUES ($status, $notify)";
            command.Parameters.AddWithValue("$status", "On");
            command.Parameters.AddWithValue("$notify", true);
            command.ExecuteNonQuery();
        }

        // Runs every migration after 31.
        db.Migrator.MigrateUp();

        var settings = await new AntivirusSettingsRepository(db.Options).GetAntivirusSettings();
        Assert.Equal(RealtimeProtectionStatus.On, settings.RealtimeProtectionStatus);
        // The flag moved to another table keeps the value it had before the migration.
        Assert.True(await new ExternalDeviceScanSettingsRepository(db.Options).ShouldTurnOnExternalDeviceNotificationOnStartUp());
    }
}
