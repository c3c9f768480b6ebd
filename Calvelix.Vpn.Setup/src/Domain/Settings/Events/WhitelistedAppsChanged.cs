/*
 * Event payload holding a list of UserApplication. The list is stored by reference, not copied, so
 * edits by the sender or the receiver show through WhitelistedApps.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events
{
    public class WhitelistedAppsChanged
    {
        private readonly List<UserApplication> whitelistedApps;

        public WhitelistedAppsChanged(List<UserApplication> whitelistedApps)
        {
            this.whitelistedApps = whitelistedApps;
        }

        public List<UserApplication> WhitelistedApps => whitelistedApps;
    }
}
