/*
 * Synchronous callback contract that hands implementers a List of split tunneling UserApplication
 * entries.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenWhitelistedAppsChanged
    {
        void OnWhitelistedAppsChanged(List<UserApplication> whitelistedApps);
    }
}
