using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Common.Notifications.Dialogs.ViewModels;

namespace Calvelix.Common.Notifications.Dialogs.Notifiers;

/// <summary>
/// Shows dialogs for a product through the dialog window manager, which holds back the dialogs
/// of a product that is not on screen. A dialog that a rule turns down is not shown.
/// </summary>
public class DialogNotifier : IDialogNotifier
{
    private readonly IDialogWindowManager _dialogWindowManager;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IEnumerable<IDialogNotifierRule> _rules;

    public DialogNotifier(IDialogWindowManager dialogWindowManager, IViewModelProvider viewModelProvider, IEnumerable<IDialogNotifierRule> rules)
    {
        _dialogWindowManager = dialogWindowManager;
        _viewModelProvider = viewModelProvider;
        _rules = rules;
    }

    /// <summary>
    /// A dialog from a model is judged by its model (an onboarding dialog passes while onboarding is
    /// on screen), a dialog view model by its type.
    /// </summary>
    public async Task Show(ProductType productType, DialogModel model)
    {
        if (_rules.All(rule => rule.ShouldShow(model)))
        {
            await _dialogWindowManager.ShowDialogWindow(productType, _viewModelProvider.GetForView<GenericDialogViewModel>(model));
        }
    }

    public Task Show<TDialog>(ProductType productType, params object[] parameters) where TDialog : DialogViewModel =>
        Show(productType, _viewModelProvider.GetForView<TDialog>(parameters));

    public async Task Show<TDialog>(ProductType productType, TDialog dialog) where TDialog : DialogViewModel
    {
        if (_rules.All(rule => rule.ShouldShow(dialog)))
        {
            await _dialogWindowManager.ShowDialogWindow(productType, dialog);
        }
    }

    public Task Close<TDialog>() where TDialog : DialogViewModel => _dialogWindowManager.CloseDialogWindow<TDialog>();

    public Task CloseById(string dialogId) => _dialogWindowManager.CloseDialogWindowById(dialogId);
}
