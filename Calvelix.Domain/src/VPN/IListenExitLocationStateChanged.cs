/*
 * Listener that receives exit location state changes as ExitLocationStateChangedEventArgs.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenExitLocationStateChanged
    {
        void OnExitStateChanged(ExitLocationStateChangedEventArgs args);
    }
}
