/*
 * Sets which product the dialog window manager currently treats as active.
 */
using Calvelix.Common.Models;

namespace Calvelix.Common.Notifications.Dialogs.Managers;

public interface IDialogWindowManagerProductUpdater
{
    Task SetCurrentProduct(ProductType productType);
}
