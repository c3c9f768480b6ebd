using System.Windows.Controls;

namespace Calvelix.Common.Notifications.Dialogs.Views;

/// <summary>
/// The base of the dialog views of the dialog notifier; the dialog window manager shows each in
/// its own window over the main window.
/// </summary>
public class DialogBase : UserControl
{
}
