/*
 * Shows dialogs for a product from a model, from a view model type with parameters, or from an
 * existing instance, and closes them by type or by identifier.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;

namespace Calvelix.Common.Notifications.Dialogs.Notifiers;

public interface IDialogNotifier
{
    /// <summary>
    /// Takes a plain model rather than a view model, unlike the generic overloads below.
    /// </summary>
    Task Show(ProductType productType, DialogModel model);
    Task Show<TDialog>(ProductType productType, params object[] parameters) where TDialog : DialogViewModel;
    Task Show<TDialog>(ProductType productType, TDialog dialog) where TDialog : DialogViewModel;

    Task Close<TDialog>() where TDialog : DialogViewModel;
    Task CloseById(string dialogId);
}
