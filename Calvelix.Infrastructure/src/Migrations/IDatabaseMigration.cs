/*
 * Generic database migration contract: RunMigration performs the migration and WasMigrated returns
 * its status asynchronously.
 */
namespace Calvelix.Infrastructure.Migrations;

public interface IDatabaseMigration
{
    Task RunMigration();
    Task<bool> WasMigrated();
}
