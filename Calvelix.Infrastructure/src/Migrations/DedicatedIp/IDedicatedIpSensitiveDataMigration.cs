/*
 * Runs the dedicated IP data migration and reports its migrated state through WasMigrated.
 */
namespace Calvelix.Infrastructure.Migrations.DedicatedIp;

public interface IDedicatedIpSensitiveDataMigration
{
    Task RunMigration();
    Task<bool> WasMigrated();
}
