/*
 * Contract for one source of user apps, with both async and synchronous listing.
 */
using Calvelix.Infrastructure.UserApps.Models;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.UserApps.Sources;

public interface IAppsSource
{
    Task<UserApp[]> GetAppsAsync();
    UserApp[] GetApps();
}
