/*
 * Listener that receives the auto-connect on/off state and whether to connect immediately.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenAutoConnectStatus
    {
        void OnAutoConnectStatusChanged(bool isOn, bool shouldConnectImmediately);
    }
}
