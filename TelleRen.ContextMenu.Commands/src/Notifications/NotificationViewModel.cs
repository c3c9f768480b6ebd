/*
 * Read-only view model exposing a notification model's text and dark-mode flag for binding in the
 * notification view.
 */
using TelleRen.ContextMenu.Commands.Services;

namespace TelleRen.ContextMenu.Commands.Notifications;

public class NotificationViewModel
{
    private readonly NotificationModel _model;

    public NotificationViewModel(NotificationModel model)
    {
        _model = model;
    }

    public bool IsDarkMode => _model.IsDarkMode;

    public string NotificationText => _model.NotificationText;
}
