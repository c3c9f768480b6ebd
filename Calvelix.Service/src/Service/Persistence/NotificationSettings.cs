/*
 * Two notification toggles returned by the settings repository, both false by default.
 */
namespace Calvelix.Service.Persistence;

public class NotificationSettings
{
    public bool IsfVpnStatusNotificationsEnabled { get; set; }

    public bool IsKillSwitchNotificationsEnabled { get; set; }
}
