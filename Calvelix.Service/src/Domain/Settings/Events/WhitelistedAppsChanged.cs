/*
 * Event carrying the applications that are now whitelisted.
 */
using Calvelix.Domain.Features.SplitTunneling;
using System.Collections.Generic;

namespace Calvelix.Domain.Settings.Events
{
    public class WhitelistedAppsChanged
    {
        private readonly List<UserApplication> whitelistedApps;

        public WhitelistedAppsChanged(List<UserApplication> whitelistedApps)
        {
            // Keeps the caller's list itself, not a copy, so later edits to that list show through
            // WhitelistedApps.
            this.whitelistedApps = whitelistedApps;
        }

        public List<UserApplication> WhitelistedApps => whitelistedApps;
    }
}
