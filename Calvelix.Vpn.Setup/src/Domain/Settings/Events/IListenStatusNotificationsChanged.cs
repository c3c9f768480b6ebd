/*
 * Callback contract that delivers one boolean on/off value and returns no result.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenStatusNotificationsChanged
    {
        void OnStatusNotificationsChanged(bool isOn);
    }
}
