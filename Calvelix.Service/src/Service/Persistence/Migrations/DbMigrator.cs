/*
 * Runs the injected migrations one after another, asking each whether it applies and applying only
 * those that say yes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Migrations;

namespace Calvelix.Service.Persistence.Migrations;

public class DbMigrator : IDbMigrator
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IEnumerable<IMigration> _migrations;
    
    public DbMigrator(IEnumerable<IMigration> migrations)
    {
        _migrations = migrations;
    }

    public async Task Run()
    {
        // Order is the enumeration order of the injected sequence. An exception from CanMigrate or
        // Migrate stops the remaining migrations.
        foreach (var migration in _migrations)
        {
            var canMigrate = await migration.CanMigrate();

            if (!canMigrate)
            {
                continue;
            }
                
            _logger.Info($"Applying migration: '{migration.GetType().Name}'");

            await migration.Migrate();
        }
    }
}
