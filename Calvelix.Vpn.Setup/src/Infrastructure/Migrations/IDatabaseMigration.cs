/*
 * Declares a runnable migration and an async HasRun check.
 */
namespace Calvelix.Infrastructure.Migrations;

public interface IDatabaseMigration
{
    Task RunMigration();

    Task<bool> HasRun();
}
