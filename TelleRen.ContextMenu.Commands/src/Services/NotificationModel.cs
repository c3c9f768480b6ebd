/*
 * Immutable data for one notification: text and dark-mode flag.
 */
namespace TelleRen.ContextMenu.Commands.Services;
public class NotificationModel
{
    public required string NotificationText { get; init; }

    public bool IsDarkMode { get; init; }
}
