using Calvelix.Domain.DedicatedIp;

namespace Calvelix.Domain.Settings.Events.DedicatedIp
{
    /// <summary>
    /// The handler returns a task, so the notifier can await each listener in turn.
    /// </summary>
    public interface IListenDedicatedIpStatusChanged
    {
        /// <summary>
        /// Update location when DedicatedIp status changed.
        /// </summary>  
        Task OnDedicatedIpStatusChanged(DedicatedIpStatuses status);
    }
}
