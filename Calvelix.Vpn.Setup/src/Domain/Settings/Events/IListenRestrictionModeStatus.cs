/*
 * Synchronous callback contract that carries one boolean on/off value to its listener.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenRestrictionModeStatus
    {
        void OnRestrictionModeStatusChanged(bool isOn);
    }
}
