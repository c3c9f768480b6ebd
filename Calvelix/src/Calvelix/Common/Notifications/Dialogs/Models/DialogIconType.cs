/*
 * Icon shown on a dialog; None is the zero default.
 */
namespace Calvelix.Common.Notifications.Dialogs.Models;

public enum DialogIconType
{
    None,
    Success,
    Warning,
    Info,
    Upload,
    Resume
}
