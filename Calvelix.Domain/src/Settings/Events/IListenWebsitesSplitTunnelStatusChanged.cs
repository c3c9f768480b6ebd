/*
 * Listener that receives the on/off state of website split tunneling.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenWebsitesSplitTunnelStatusChanged
    {
        void OnWebsitesSplitTunnelStatusChanged(bool isOn);
    }
}
