/*
 * Lists icon kinds; None comes first, so it is the enum's default value.
 */
namespace Calvelix.Notifications.AntivirusNotifications;

public enum AntivirusIconType
{
    None,
    Alert,
    Safe,
    Info
}
