/*
 * Listener that receives the new PortStatus when a port status changes.
 */
namespace Calvelix.Domain.Ports
{
    public interface IListenPortStatusChanged
    {
        void OnPortStatusChanged(PortStatus status);
    }
}
