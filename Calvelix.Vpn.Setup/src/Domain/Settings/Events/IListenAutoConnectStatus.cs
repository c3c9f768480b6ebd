/*
 * Declares a callback with the auto-connect state and a flag for connecting immediately.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenAutoConnectStatus
    {
        void OnAutoConnectStatusChanged(bool isOn, bool shouldConnectImmediately);
    }
}
