/*
 * Lists the icons a generic dialog can show, from error to refresh.
 */
namespace Calvelix.Dialogs.GenericDialog;

public enum GenericDialogIconType
{
    Error,
    Warning,
    Info,
    Download,
    Refresh
}
