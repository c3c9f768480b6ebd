/*
 * Runs FluentMigrator schema migrations against a SQLite database whose file path comes from the
 * persistence options. Each public call builds a new service provider, opens a scope, resolves the
 * migration runner and hands it the requested up or down operation. Migrations are found by
 * scanning the assembly that contains this class.
 */
using System;
using System.Reflection;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;

namespace TelleRen.Persistence
{
    public class SqliteDbMigrator : IDbMigrator
    {
        private readonly string _connectionString;

        public SqliteDbMigrator(Options.PersistenceOptions persistenceOptions)
        {
            // Holds a file path, not a full connection string; "Data Source=" is prepended when
            // the runner is configured.
            _connectionString = persistenceOptions.PathToDb;
        }

        public void MigrateUp()
        {
            ExecuteInScope(runner => runner.MigrateUp());
        }

        public void MigrateUp(long version)
        {
            ExecuteInScope(runner => runner.MigrateUp(version));
        }

        public void MigrateDown(long version)
        {
            ExecuteInScope(runner => runner.MigrateDown(version));
        }

        /// <summary>
        /// Each call gets a freshly built provider and runner, so no runner state carries over
        /// between calls.
        /// </summary>
        private void ExecuteInScope(Action<IMigrationRunner> action)
        {
            using (var scope = GetServiceProvider().CreateScope())
            {
                var runner = scope.ServiceProvider.GetRequiredService<IMigrationRunner>();

                action(runner);
            }
        }

        private IServiceProvider GetServiceProvider()
        {
            var services = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(ConfigureRunner);

            // False turns off scope validation.
            return services.BuildServiceProvider(false);
        }

        private void ConfigureRunner(IMigrationRunnerBuilder rb)
        {
            rb.AddSQLite()
                .WithGlobalConnectionString("Data Source=" + _connectionString)
                .ScanIn(typeof(SqliteDbMigrator).Assembly).For.Migrations();
        }
    }
}
