/*
 * Dialog-showing contract. Show accepts DialogScreen types or instances, while ShowAsDialog
 * accepts any Caliburn.Micro Screen. Only the parameterless generic Show returns the shown
 * DialogScreen; the other members return a plain Task.
 */
using Caliburn.Micro;
using System.Threading.Tasks;
using System;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Dialogs;

public interface IDialogManagerBase
{
    Task<DialogScreen> Show<T>() where T : DialogScreen;
    Task Show<T>(params object[] parameters) where T : DialogScreen;
    Task Show(DialogScreen modalScreen);
    /// <summary>
    /// Every argument after dialogType is optional and defaults to null, so callers supply only the
    /// texts, actions and analytics name they need.
    /// </summary>
    Task Show(DialogIconType dialogType, string message = null, string description = null, string header = null, string primaryActionText = null, string secondaryActionText = null, string tertiaryActionText = null, Action primaryAction = null, Action secondaryAction = null, Action tertiaryAction = null, Action closeButtonAction = null, string analyticsName = null);
    Task ShowAsDialog<T>() where T : Screen;
    Task ShowAsDialog<T>(params object[] parameters) where T : Screen;
    Task ShowAsDialog(Screen screen);
}
