/*
 * Stores and reads trusted application records through OrmLite, each method passing a lambda over
 * a database connection to the inherited QueryAsync or ExecuteAsync helpers. Reads return a list,
 * a count or one record, and removals load the rows, then delete them by id and return what was
 * loaded.
 */
using ServiceStack.OrmLite;
using TelleRen.Persistence.Options;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Repositories
{
    public class TrustedAppRepository : RepositoryBase, ITrustedAppRepository
    {
        public TrustedAppRepository(PersistenceOptions persistenceOptions) 
            : base(persistenceOptions)
        {
        }

        public Task<List<TrustedApp>> GetTrustedApps()
        {
            return QueryAsync(dbConn => dbConn.SelectAsync<TrustedApp>());
        }

        public Task<long> GetTrustedAppCount()
        {
            return QueryAsync(dbConn => dbConn.CountAsync<TrustedApp>());
        }

        public Task<TrustedApp> GetTrustedAppByPath(string appPath)
        {
            // Matches records whose stored AppPath ends with the argument, ignoring case, so
            // "app.exe" matches a stored "C:\Tools\App.exe"; a shorter argument matches more
            // paths.
            return QueryAsync(dbConn => dbConn.SingleAsync<TrustedApp>(x => x.AppPath.EndsWith(appPath, StringComparison.InvariantCultureIgnoreCase)));
        }

        public Task AddTrustedApp(TrustedApp trustedApps)
        {
            return ExecuteAsync(dbConn => dbConn.SaveAsync(trustedApps));
        }

        public Task AddTrustedApps(TrustedApp[] trustedApps)
        {
            return ExecuteAsync(dbConn => dbConn.SaveAllAsync(trustedApps));
        }

        public Task<List<TrustedApp>> RemoveTrustedApps(IEnumerable<int> trustedAppIds)
        {
            // Copied to an array once so the select and the delete below use the same ids.
            var arr = trustedAppIds.ToArray();
            return QueryAsync(async dbConn =>
            {
                // Loaded before the delete so the removed rows can still be returned, since
                // selecting after the delete would find nothing.
                var entities = await dbConn.SelectByIdsAsync<TrustedApp>(arr);
                await dbConn.DeleteByIdsAsync<TrustedApp>(arr);
                return entities;
            });
        }

        public Task<TrustedApp> RemoveTrustedApp(int trustedAppId)
        {
            return QueryAsync(async dbConn =>
            {
                var entity = await dbConn.SingleByIdAsync<TrustedApp>(trustedAppId);
                await dbConn.DeleteByIdAsync<TrustedApp>(trustedAppId);
                return entity;
            });
        }
    }
}
