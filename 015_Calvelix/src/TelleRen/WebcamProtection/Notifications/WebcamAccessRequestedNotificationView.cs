using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.WebcamProtection.Notifications;

public partial class WebcamAccessRequestedNotificationView : CustomNotificationBase
{
    public WebcamAccessRequestedNotificationView()
    {
        // Loads the paired XAML markup; skipping it leaves the notification empty.
        InitializeComponent();
    }
}
