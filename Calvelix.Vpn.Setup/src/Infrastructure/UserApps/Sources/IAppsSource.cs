/*
 * Declares listing of UserApp arrays in both async and synchronous forms.
 */
using Calvelix.Infrastructure.UserApps.Models;

namespace Calvelix.Infrastructure.UserApps.Sources;

public interface IAppsSource
{
    Task<UserApp[]> GetAppsAsync();

    UserApp[] GetApps();
}
