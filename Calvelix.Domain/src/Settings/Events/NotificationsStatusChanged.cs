/*
 * Immutable message carrying whether notifications are now switched on.
 */
namespace Calvelix.Domain.Settings.Events
{
    public class NotificationsStatusChanged
    {
        public NotificationsStatusChanged(bool isOn)
        {
            IsOn = isOn;
        }

        public bool IsOn { get; }
    }
}
