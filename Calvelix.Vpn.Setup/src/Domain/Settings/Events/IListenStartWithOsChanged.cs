/*
 * Synchronous callback contract whose one method receives a boolean on/off flag.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenStartWithOsChanged
    {
        void OnStartWithOsChanged(bool isOn);
    }
}
