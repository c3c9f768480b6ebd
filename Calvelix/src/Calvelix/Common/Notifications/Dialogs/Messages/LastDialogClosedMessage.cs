using Calvelix.Common.Notifications.Dialogs.Managers.Models;

namespace Calvelix.Common.Notifications.Dialogs.Messages;

/// <summary>
/// The last open dialog over a window was closed: this one.
/// </summary>
public record LastDialogClosedMessage(DialogWindow DialogWindow);
