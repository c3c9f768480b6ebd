/*
 * Listener that receives the on/off state of app split tunneling.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenAppSplitTunnelStatusChanged
    {
        void OnAppSplitTunnelStatusChanged(bool isOn);
    }
}
