/*
 * Declares a listener callback that receives the new PortStatus.
 */
namespace Calvelix.Domain.Ports
{
    public interface IListenPortStatusChanged
    {
        void OnPortStatusChanged(PortStatus status);
    }
}
