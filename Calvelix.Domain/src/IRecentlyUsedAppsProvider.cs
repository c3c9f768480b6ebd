/*
 * Synchronous contract that returns a list of UserApplication entries.
 */
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain;

public interface IRecentlyUsedAppsProvider
{
    List<UserApplication> GetUserApps();
}
