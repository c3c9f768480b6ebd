/*
 * Identifies a generic dialog's primary, secondary, tertiary or close action.
 */
namespace Calvelix.Dialogs.GenericDialog;

public enum ActionType
{
    Primary,
    Secondary,
    Tertiary,
    Close
}
