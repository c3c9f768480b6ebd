using System.Windows.Controls;

namespace Calvelix.Notifications.DesktopNotifications.KillSwitchOnNotification;

public partial class KillSwitchReconnectingNotificationView : ContentControl
{
}
