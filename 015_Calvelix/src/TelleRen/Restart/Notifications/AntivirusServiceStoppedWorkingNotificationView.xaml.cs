using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.Restart.Notifications;

[SuppressMessage("Performance", "CA1812: Non-instantiated type", Justification = "Setup.")]
public partial class AntivirusServiceStoppedWorkingNotificationView: CustomNotificationBase
{
    public AntivirusServiceStoppedWorkingNotificationView()
    {
        // Must stay ahead of any code that touches elements declared in the XAML.
        InitializeComponent();
    }
}
