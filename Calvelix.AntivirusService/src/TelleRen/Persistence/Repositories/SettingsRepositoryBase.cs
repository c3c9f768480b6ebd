/*
 * Treats the TSettings table as holding one settings row, created lazily with default values the
 * first time it is read or updated. Both settings methods first ensure that row exists, then query
 * or update through the base class's QueryAsync and ExecuteAsync. The lock guards only row
 * creation; reads and updates run without it.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ServiceStack.OrmLite;
using TelleRen.Persistence.Options;
using Calvelix.Utilities;

namespace TelleRen.Persistence.Repositories
{
    public abstract class SettingsRepositoryBase<TSettings> : RepositoryBase where TSettings : class, new()
    {
        /// <summary>
        /// The lock belongs to this repository instance, so it only stops duplicate inserts among
        /// calls made on the same instance.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        protected SettingsRepositoryBase(PersistenceOptions persistenceOptions)
            : base(persistenceOptions)
        {
        }

        /// <summary>
        /// UpdateOnlyAsync writes just the members set in the initializer, such as () =&gt; new
        /// TSettings { X = 1 }, and with no where clause it applies to every row.
        /// </summary>
        protected async Task UpdateSettings(Expression<Func<TSettings>> expression)
        {
            // Ensure settings exists
            await EnsureSettingsExists();

            // Update
            await ExecuteAsync(async db => { await db.UpdateOnlyAsync(expression); });
        }

        protected async Task<TSettings> GetSettings()
        {
            // Ensure settings exists
            await EnsureSettingsExists();

            // Get settings
            return await QueryAsync(async db => await db.SingleAsync<TSettings>(x => true));
        }

        /// <summary>
        /// The first check runs without the lock, so once the row exists no call waits.
        /// </summary>
        private async Task EnsureSettingsExists()
        {
            // Check if settings exists
            if (await SettingsExists()) return;

            // Lock
            using (await _asyncLock.LockAsync())
            {
                // Check again, because could created by
                // another concurrent call while we are waiting for the lock
                if (await SettingsExists()) return;

                // Creat new settings
                var settings = new TSettings();
                // The inserted row carries whatever defaults the parameterless constructor gives.
                await ExecuteAsync(async db =>
                {
                    await db.InsertAsync(settings);
                });
            }
        }

        private Task<bool> SettingsExists()
        {
            return QueryAsync(async db => await db.ExistsAsync<TSettings>(x => true));
        }
    }
}
