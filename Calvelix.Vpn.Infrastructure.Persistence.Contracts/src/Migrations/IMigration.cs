/*
 * IDbMigrator exposes a single Run; IMigration pairs a CanMigrate check with Migrate.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Migrations;

public interface IDbMigrator
{
    Task Run();
}

public interface IMigration
{
    Task<bool> CanMigrate();
    Task Migrate();
}
