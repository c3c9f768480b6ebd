/*
 * Holds a list of user applications passed in at construction.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events;

public class SplitTunneledAppsChanged
{
    public SplitTunneledAppsChanged(List<UserApplication> splitTunneledApps)
    {
        // The list is not copied, so the caller and this object share one instance.
        SplitTunneledApps = splitTunneledApps;
    }
    
    public List<UserApplication> SplitTunneledApps { get; }
}
