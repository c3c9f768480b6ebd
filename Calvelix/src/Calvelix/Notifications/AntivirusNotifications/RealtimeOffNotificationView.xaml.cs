using System.Windows.Controls;

namespace Calvelix.Notifications.AntivirusNotifications;

public partial class RealtimeOffNotificationView : ContentControl
{

}
