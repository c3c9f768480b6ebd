/*
 * Listener that receives the split-tunneled applications as a list of UserApplication entries.
 */
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenSplitTunneledAppsChanged
    {
        void OnSplitTunneledAppsChanged(List<UserApplication> splitTunneledApps);
    }
}
