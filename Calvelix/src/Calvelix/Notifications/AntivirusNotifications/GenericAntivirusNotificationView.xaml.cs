/*
 * Loads its XAML-defined content on construction, on top of AntivirusNotificationBase's
 * properties.
 */
namespace Calvelix.Notifications.AntivirusNotifications;

public partial class GenericAntivirusNotificationView : AntivirusNotificationBase
{
    public GenericAntivirusNotificationView()
    {
        InitializeComponent();
    }
}
