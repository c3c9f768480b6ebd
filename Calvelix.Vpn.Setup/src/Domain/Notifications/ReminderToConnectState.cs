/*
 * Three reminder states; Enabled is 0 and therefore the default.
 */
namespace Calvelix.Domain.Notifications
{
    public enum ReminderToConnectState
    {
        Enabled,
        Snoozed,
        Disabled
    }
}
