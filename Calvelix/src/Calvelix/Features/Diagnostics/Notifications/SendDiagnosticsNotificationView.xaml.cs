/*
 * Custom notification view deriving from CustomNotificationBase; its constructor only loads the
 * XAML markup.
 */
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace Calvelix.Features.Diagnostics.Notifications;

public partial class SendDiagnosticsNotificationView : CustomNotificationBase
{
    public SendDiagnosticsNotificationView()
    {
        InitializeComponent();
    }
}
