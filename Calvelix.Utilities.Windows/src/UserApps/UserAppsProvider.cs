/*
 * Combines apps from every injected IAppsSource, awaiting the sources one at a time in the order
 * given and keeping any duplicates. GetAppByPath reruns the full query on each call and returns
 * the first entry whose AppPath matches ignoring case, or null.
 */
using Calvelix.Utilities.Windows.UserApps.Models;
using Calvelix.Utilities.Windows.UserApps.Sources;

namespace Calvelix.Utilities.Windows.UserApps;

public class UserAppsProvider : IUserAppsProvider
{
    private readonly IAppsSource[] _sources;

    public UserAppsProvider(IEnumerable<IAppsSource> sources)
    {
        _sources = sources.ToArray();
    }

    public async Task<UserApp> GetAppByPath(string appPath)
    {
        return (await GetAllApps()).FirstOrDefault(a => string.Equals(a.AppPath, appPath, StringComparison.OrdinalIgnoreCase));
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
            apps.AddRange(await source.GetAppsAsync());
        }

        return apps;
    }
}
