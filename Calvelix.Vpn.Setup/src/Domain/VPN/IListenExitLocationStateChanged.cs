/*
 * Callback contract that receives ExitLocationStateChangedEventArgs and returns void.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenExitLocationStateChanged
    {
        void OnExitStateChanged(ExitLocationStateChangedEventArgs args);
    }
}
