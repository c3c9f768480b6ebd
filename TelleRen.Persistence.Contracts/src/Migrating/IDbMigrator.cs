/*
 * Synchronous contract with a single operation that applies database migrations upward.
 */
namespace TelleRen.Persistence.Contracts.Migrating;

public interface IDbMigrator
{
  void MigrateUp();
}
