/*
 * Listener that receives the reverse split-tunneled applications as a list of UserApplication
 * entries.
 */
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReverseSplitTunneledAppsChanged
    {
        void OnReverseSplitTunneledAppsChanged(List<UserApplication> reverseSplitTunneledApps);
    }
}
