/*
 * Declares two contracts: reading AppMetadata from an app directory, and async listing of user
 * apps or lookup of one app by path.
 */
using Calvelix.Infrastructure.UserApps.Models;
using Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore.Models;

namespace Calvelix.Infrastructure.UserApps;

public interface IMicrosoftStoreAppMetadataProvider
{
    AppMetadata GetAppMetadata(string appDirectory);
}

public interface IUserAppsProvider
{
    Task<UserApp[]> GetApps();

    Task<UserApp> GetAppByPath(string appPath);
}
