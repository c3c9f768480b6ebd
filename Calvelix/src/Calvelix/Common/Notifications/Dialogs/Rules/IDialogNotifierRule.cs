/*
 * Decides whether a dialog may show, for either a screen or a dialog model.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Models;

namespace Calvelix.Common.Notifications.Dialogs.Rules;

public interface IDialogNotifierRule
{
    bool ShouldShow(Screen screen);
    bool ShouldShow(DialogModel dialogModel);
}
