using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events.DedicatedIp
{
    /// <summary>
    /// The handler returns a task, so the notifier can await each listener in turn.
    /// </summary>
    public interface IListenDedicatedIpLocationChanged
    {
        /// <summary>
        /// Update location when DedicatedIp locations change.
        /// </summary>  
        Task OnDedicatedIpLocationChanged(List<Location> locations);
    }
}
