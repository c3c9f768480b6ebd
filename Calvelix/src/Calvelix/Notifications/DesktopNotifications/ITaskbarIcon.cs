/*
 * Describes a taskbar icon that can show a balloon notification and close it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Calvelix.Notifications.DesktopNotifications;

public interface ITaskbarIcon
{
    void CloseNotification();

    void ShowNotification(UIElement balloon,PopupAnimation animation, int? timeout);
}
