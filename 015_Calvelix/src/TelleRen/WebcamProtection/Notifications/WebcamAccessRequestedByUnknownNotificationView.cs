using System.Windows.Controls;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.WebcamProtection.Notifications;

public partial class WebcamAccessRequestedByUnknownNotificationView : CustomNotificationBase
{
    public WebcamAccessRequestedByUnknownNotificationView()
    {
        // Builds this notification's content from its XAML; without it the pop-up shows nothing.
        InitializeComponent();
    }
}
