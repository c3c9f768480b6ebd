/*
 * Creates view models for dialogs (DialogScreen) or for views (Screen), with or without extra
 * parameters.
 */
using Caliburn.Micro;
using Calvelix.Dialogs;

namespace Calvelix.Application;

public interface IViewModelProvider
{
    T GetForDialog<T>() where T : DialogScreen;
    T GetForDialog<T>(params object[] parameters) where T : DialogScreen;
    T GetForView<T>() where T : Screen;
    T GetForView<T>(params object[] parameters) where T : Screen;
    /// <summary>
    /// Takes the view model type at run time rather than as a generic argument.
    /// </summary>
    Screen GetForView(Type viewModelType, params object[] parameters);
}
