/*
 * Carries a list of user applications, set once at construction.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events;

public class ReverseSplitTunneledAppsChanged
{
    public ReverseSplitTunneledAppsChanged(List<UserApplication> splitTunneledApps)
    {
        // Keeps the caller's list reference, so the caller's later edits show here.
        SplitTunneledApps = splitTunneledApps;
    }
    
    public List<UserApplication> SplitTunneledApps { get; }
}
