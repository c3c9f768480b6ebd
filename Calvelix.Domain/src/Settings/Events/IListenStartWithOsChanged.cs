/*
 * Listener that receives whether starting with the OS is switched on.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenStartWithOsChanged
    {
        void OnStartWithOsChanged(bool isOn);
    }
}
