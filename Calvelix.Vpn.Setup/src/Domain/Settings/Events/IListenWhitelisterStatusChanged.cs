/*
 * Callback contract that delivers one boolean on/off value and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenWhitelisterStatusChanged
    {
        void OnWhitelisterStatusChanged(bool isOn);
    }
}
