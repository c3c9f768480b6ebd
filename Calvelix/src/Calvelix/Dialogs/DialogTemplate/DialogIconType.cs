/*
 * Icon kinds for a templated dialog; IDialogManagerBase.Show takes one as dialogType.
 */
namespace Calvelix.Dialogs.DialogTemplate;

public enum DialogIconType
{
    Success,
    Warning,
    Info,
    Upload,
    Resume,
    Error
}
