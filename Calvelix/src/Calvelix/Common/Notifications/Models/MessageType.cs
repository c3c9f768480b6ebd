namespace Calvelix.Common.Notifications.Models;

/// <summary>
/// Whether a message is shown as a notification or as a dialog.
/// </summary>
public enum MessageType
{
    Notification,
    Dialog
}
