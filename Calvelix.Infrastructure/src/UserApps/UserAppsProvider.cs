/*
 * Merges apps from every injected source, queried in order, and keeps duplicates across sources. A
 * lookup by path ignores case and returns the first match, or null when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Infrastructure.UserApps.Sources;

namespace Calvelix.Infrastructure.UserApps
{
    public class UserAppsProvider : IUserAppsProvider
    {
        private readonly IAppsSource[] _sources;

        public UserAppsProvider(IEnumerable<IAppsSource> sources)
        {
            _sources = sources.ToArray();
        }

        public async Task<UserApp> GetAppByPath(string appPath)
        {
            var apps = await GetAllApps();
            return apps.FirstOrDefault(a => string.Equals(a.AppPath, appPath, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<UserApp[]> GetApps()
        {
            return (await GetAllApps()).ToArray();
        }

        private async Task<List<UserApp>> GetAllApps()
        {
            var apps = new List<UserApp>();
            foreach (var source in _sources)
            {
                // Each source is awaited in turn, so a source that throws stops the merge and the
                // exception reaches the caller.
                apps.AddRange(await source.GetAppsAsync());
            }

            return apps;
        }
    }
}
