/*
 * Callback contract that hands implementers one boolean switch state and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenDarkModeChanged
    {
        void OnDarkModeChanged(bool isOn);
    }
}
