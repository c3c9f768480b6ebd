/*
 * Base for tables that hold a single settings row. Each read and each update first calls
 * EnsureSettingsExist, which adds a row built by the parameterless constructor when the table is
 * empty, so GetSettings has a row to return and the update has a row to change. UpdateSettings
 * passes the caller's setters on to UpdateProperty, while SaveUpdated hands a whole object to the
 * set's Update.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using TelleRen.Persistence.Contracts.Options;
using System.Linq.Expressions;

namespace TelleRen.Persistence.EntityFramework.Repositories
{
    public abstract class SettingsRepositoryBase<TSettings>(PersistenceOptions persistenceOptions) : RepositoryBase<TSettings>(persistenceOptions) where TSettings : class, new()
    {
        protected async Task UpdateSettings(Action<UpdateSettersBuilder<TSettings>> setProperty)
        {
            await EnsureSettingsExist();

            await UpdateProperty(setProperty);
        }

        protected async Task<TSettings> GetSettings()
        {
            await EnsureSettingsExist();

            // No ordering is applied, so this returns whichever row the query yields first; the
            // check above guarantees there is at least one.
            return await QueryAsync(db => db.FirstOrDefaultAsync());
        }

        /// <summary>
        /// Writes every property of a row read through GetSettings back to its stored row.
        /// </summary>
        protected async Task SaveUpdated(TSettings settings)
        {
            await Execute(db =>
            {
                db.Update(settings);
                return Task.CompletedTask;
            });
        }

        private async Task EnsureSettingsExist()
        {
            await Execute(async db => 
            {
                // Any row already present counts as the settings row, so this method never adds a
                // second default row.
                if (await db.AnyAsync())
                {
                    return;
                }

                await db.AddAsync(new TSettings());
            });
        }
    }
}
