/*
 * Listener that receives the on/off state of reverse app split tunneling.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReverseAppSplitTunnelStatusChanged
    {
        void OnReverseAppSplitTunnelStatusChanged(bool isOn);
    }
}
