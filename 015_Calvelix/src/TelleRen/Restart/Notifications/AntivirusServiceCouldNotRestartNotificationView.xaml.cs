using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.Restart.Notifications;

[SuppressMessage("Performance", "CA1812: Non-instantiated type", Justification = "Setup.")]
public partial class AntivirusServiceCouldNotRestartNotificationView: CustomNotificationBase
{
    public AntivirusServiceCouldNotRestartNotificationView()
    {
        // Loads the paired XAML; named elements are null until this runs.
        InitializeComponent();
    }
}
