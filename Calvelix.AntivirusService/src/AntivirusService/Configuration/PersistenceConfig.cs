/*
 * Prepares storage at startup: it runs database migrations and then makes sure the realtime scan
 * record exists.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using TelleRen.Persistence.Contracts.Migrating;
using Autofac;
using TelleRen.Persistence.Contracts.Scanning;

namespace Calvelix.AntivirusService.Configuration;

public static class PersistenceConfig
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public static async Task<WebApplication> ConfigurePersistence(this WebApplication app, IContainer container)
    {
        // Migrations run first so the repository call works against the migrated schema.
        MigrateDb(app);
        await container.Resolve<IScanRepository>().EnsureRealtimeScanExists();

        return app;
    }

    private static void MigrateDb(WebApplication app)
    {
        var dbMigrator = app.Services.GetService<IDbMigrator>()!;

        try
        {
            dbMigrator.MigrateUp();
        }
        catch (Exception e)
        {
            _logger.Fatal(e, "Failed to migrate DB");
            // Rethrowing after the fatal log stops startup rather than letting it continue on a
            // database that failed to migrate.
            throw;
        }
    }
}
