/*
 * Synchronous callback contract that receives a List of UserApplication entries from the split
 * tunneling domain.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReverseWhitelistedAppsChanged
    {
        void OnReverseWhitelistedAppsChanged(List<UserApplication> reverseWhitelistedApps);
    }
}
