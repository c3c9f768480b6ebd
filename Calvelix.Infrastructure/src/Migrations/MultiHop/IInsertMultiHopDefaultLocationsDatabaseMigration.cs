namespace Calvelix.Infrastructure.Migrations.MultiHop;

/// <summary>
/// Fills the multi-hop location store from the bundled default list once.
/// </summary>
public interface IInsertMultiHopDefaultLocationsDatabaseMigration
{
    Task RunMigration();
    Task<bool> WasMigrated();
}
