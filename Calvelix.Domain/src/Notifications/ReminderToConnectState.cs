/*
 * States of the reminder to connect; Enabled comes first, so it is the default value.
 */
namespace Calvelix.Domain.Notifications;

public enum ReminderToConnectState
{
    Enabled,
    Snoozed,
    Disabled,
}
