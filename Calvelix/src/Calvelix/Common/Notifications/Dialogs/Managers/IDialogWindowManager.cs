/*
 * Shows dialog windows for a product, one at a time or as a list, closes them by description,
 * identifier or screen type, and checks whether a dialog with a given description is open.
 */
using Caliburn.Micro;
using Calvelix.Common.Models;

namespace Calvelix.Common.Notifications.Dialogs.Managers;

public interface IDialogWindowManager
{
    Task ShowDialogWindow(ProductType productType, Screen screen);

    Task ShowDialogWindows(ProductType productType, IList<Screen> screens);

    Task CloseDialogWindow(string description);

    Task CloseDialogWindowById(string dialogId);

    Task CloseDialogWindow<T>() where T : Screen;

    bool IsDialogOpen(string description);
}
