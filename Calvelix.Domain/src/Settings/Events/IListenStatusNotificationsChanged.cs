/*
 * Listener that receives the status notifications setting as an on/off bool.
 */
namespace Calvelix.Domain.Settings.Events;

public interface IListenStatusNotificationsChanged
{
    void OnStatusNotificationsChanged(bool isOn);
}
