/*
 * Contract for asynchronously listing user apps or looking one up by its path.
 */
using Calvelix.Infrastructure.UserApps.Models;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.UserApps;

public interface IUserAppsProvider
{
    Task<UserApp[]> GetApps();
    Task<UserApp> GetAppByPath(string appPath);
}
