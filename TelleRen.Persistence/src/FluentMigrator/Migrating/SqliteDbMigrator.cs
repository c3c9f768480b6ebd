/*
 * Runs the FluentMigrator migrations found in this assembly against the SQLite file named in the
 * persistence options. Each public call builds a fresh service provider, resolves a runner inside
 * a scope, hands it to the given action and then disposes the runner's processor.
 */
using System;

using FluentMigrator.Runner;

using Microsoft.Extensions.DependencyInjection;

using TelleRen.Persistence.Contracts.Migrating;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.FluentMigrator.Migrating
{
    public class SqliteDbMigrator : IDbMigrator
    {
        private readonly string _pathToDb;

        public SqliteDbMigrator(PersistenceOptions persistenceOptions)
        {
            _pathToDb = persistenceOptions.PathToDb;
        }

        public void MigrateUp()
        {
            UsingMigrationRunner(r => r.MigrateUp());
        }

        public void MigrateUp(long version)
        {
            UsingMigrationRunner(r => r.MigrateUp(version));
        }

        /// <summary>
        /// Reverts applied migrations numbered above version, so with 41 applied, MigrateDown(38)
        /// runs the Down methods of 41, 40 and 39.
        /// </summary>
        public void MigrateDown(long version)
        {
            UsingMigrationRunner(r => r.MigrateDown(version));
        }

        private void UsingMigrationRunner(Action<global::FluentMigrator.Runner.IMigrationRunner> migrationAction)
        {
            using (var scope = this.BuildServices().CreateScope())
            {
                var runner = scope.ServiceProvider.GetRequiredService<global::FluentMigrator.Runner.IMigrationRunner>();

                migrationAction(runner);

                // With Pooling=False in the connection string, disposing the processor closes its
                // connection instead of returning it to a pool.
                runner.Processor.Dispose();
            }
        }

        private IServiceProvider BuildServices()
        {
            return new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(
                    rb => rb
                         .AddSQLite()
                         .WithGlobalConnectionString($"Data Source={_pathToDb};Pooling=False;")
                         .WithMigrationsIn(typeof(SqliteDbMigrator).Assembly))
                .BuildServiceProvider(validateScopes: true);
        }
    }
}
