using TelleRen.ExternalDevices.Models;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.ExternalDevices.Notifications;

public partial class ExternalDeviceReadyToBeScannedView : CustomNotificationBase
{
    /// <summary>
    /// Loads the notification's paired XAML; named elements stay null without it.
    /// </summary>
    public ExternalDeviceReadyToBeScannedView() => InitializeComponent();
}
