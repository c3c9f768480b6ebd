/*
 * Shows modal dialogs for the application. Screens are resolved from IViewModelProvider, given
 * size limits from GetModalDialogMaxSize, and passed to ShowAsDialog, which asks
 * IDialogNotifierRule whether to show them and then hands them to IDialogWindowManager. The Show
 * overloads set MaxWidth and MaxHeight on DialogScreen instances, while the ShowAsDialog overloads
 * show any Screen without changing its size. The generic Show builds a GenericDialogViewModel
 * through the injected factory instead of resolving a screen. Subclasses use the protected size
 * helper and close helpers, and the window manager also answers IsDialogOpen queries.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Settings;
using Calvelix.Extensions;
using System.Windows;

namespace Calvelix.Dialogs;

public abstract class DialogManagerBase : IDialogManagerBase
{
    private readonly IDialogWindowManager _dialogWindowManager;
    private readonly SettingsStorage _settingsStorage;
    private readonly GenericDialogViewModel.Factory _genericDialogFactory;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IDialogNotifierRule _dialogNotifierRule;
    /// <summary>
    /// Static, so all manager instances and subclasses share one logger.
    /// </summary>
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    protected DialogManagerBase(IDialogWindowManager dialogWindowManager,
        IViewModelProvider viewModelProvider,
        SettingsStorage settingsStorage,
        GenericDialogViewModel.Factory genericDialogFactory,
        IDialogNotifierRule dialogNotifierRule)
    {
        _dialogWindowManager = dialogWindowManager;
        _viewModelProvider = viewModelProvider;
        _settingsStorage = settingsStorage;
        _genericDialogFactory = genericDialogFactory;
        _dialogNotifierRule = dialogNotifierRule;
    }

    /// <summary>
    /// The screen is returned even when the notifier rule suppressed it, so a returned value does
    /// not prove the dialog was displayed.
    /// </summary>
    public async Task<DialogScreen> Show<T>() where T : DialogScreen
    {
        var screen = _viewModelProvider.GetForDialog<T>();

        await Show((DialogScreen)screen);

        return screen;
    }

    /// <summary>
    /// The parameters are forwarded to GetForDialog&lt;T&gt;; unlike the parameterless overload,
    /// this one does not return the screen.
    /// </summary>
    public async Task Show<T>(params object[] parameters) where T : DialogScreen
    {
        var screen = _viewModelProvider.GetForDialog<T>(parameters);

        await Show((DialogScreen)screen);
    }

    public async Task Show(DialogScreen modalScreen)
    {
        // The size is read from settings on each call, so it follows the current maximized state.
        var screenSize = await GetModalDialogMaxSize();

        modalScreen.MaxWidth = screenSize.X;
        modalScreen.MaxHeight = screenSize.Y;

        await ShowAsDialog(modalScreen);
    }

    public async Task Show(DialogIconType dialogType,
        string? message = null,
        string? description = null,
        string? header = null,
        string? primaryActionText = null,
        string? secondaryActionText = null,
        string? tertiaryActionText = null,
        Action? primaryAction = null,
        Action? secondaryAction = null,
        Action? tertiaryAction = null,
        Action? closeButtonAction = null,
        string? analyticsName = null)
    {
        var screenSize = await GetModalDialogMaxSize();
        // The factory receives header before message and description, which differs from this
        // method's parameter order. It gets only the height limit (screenSize.Y), not the width.
        var dialogViewModel = _genericDialogFactory(dialogType,
            header,
            message,
            description,
            primaryActionText,
            secondaryActionText,
            tertiaryActionText,
            primaryAction,
            secondaryAction,
            tertiaryAction,
            closeButtonAction,
            screenSize.Y,
            analyticsName);
        await ShowAsDialog(dialogViewModel);
    }

    public async Task ShowAsDialog<T>() where T : Screen
    {
        var screen = _viewModelProvider.GetForView<T>();

        await ShowAsDialog((Screen)screen);
    }

    /// <summary>
    /// Every display path ends here, so the notifier rule and the error logging apply to every
    /// dialog this class shows.
    /// </summary>
    public async Task ShowAsDialog(Screen screen)
    {
        // When the rule rejects the screen the method returns normally, so callers cannot tell a
        // suppressed dialog from a shown one.
        if (!_dialogNotifierRule.ShouldShow(screen))
        {
            return;
        }

        try
        {
            // Every dialog is opened with ProductType.General, whichever subclass calls this.
            await _dialogWindowManager.ShowDialogWindow(ProductType.General, screen);
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so the returned task completes
            // successfully even when showing failed.
            _logger.Error(e, "Error while showing dialog.");
        }
    }

    public async Task ShowAsDialog<T>(params object[] parameters) where T : Screen
    {
        var screen = _viewModelProvider.GetForView<T>(parameters);

        await ShowAsDialog((Screen)screen);
    }

    internal async Task ShowWithFormFactor<T>(DialogFormFactor dialogFormFactor, params object[] parameters)
        where T : DialogScreen
    {
        var dialogScreen = _viewModelProvider.GetForDialog<T>(parameters);

        // Size limits are set here, before the screen reaches ShowAsDialog and the window manager.
        switch (dialogFormFactor)
        {
            case DialogFormFactor.HeightOverflow:
                // HeightOverflow takes its height limit from the current screen rather than from
                // GetModalDialogMaxSize, whose Y value is discarded in this case.
                dialogScreen.MaxHeight = ScreenInfo.GetCurrentScreenHeight();
                var screenSize = await GetModalDialogMaxSize();
                dialogScreen.MaxWidth = screenSize.X;
                break;
            case DialogFormFactor.Contained:
                // screenSize was declared in the HeightOverflow section, and switch sections share
                // one scope, so here it is only assigned.
                screenSize = await GetModalDialogMaxSize();
                dialogScreen.MaxWidth = screenSize.X;
                dialogScreen.MaxHeight = screenSize.Y;
                break;
            default:
                // Unknown form factors throw before anything is shown.
                throw new ArgumentOutOfRangeException(nameof(dialogFormFactor), dialogFormFactor, null);
        }

        await ShowAsDialog((Screen)dialogScreen);
    }

    public bool IsDialogOpen(string description)
    {
        return _dialogWindowManager.IsDialogOpen(description);
    }

    /// <summary>
    /// Width is fixed at 356 in both branches; only the height depends on the window state. For
    /// example, a window that is not maximized with an initial size of 1200×800 gives (356, 800),
    /// and a maximized one gives (356, SystemParameters.PrimaryScreenHeight).
    /// </summary>
    protected async Task<Coordinates> GetModalDialogMaxSize()
    {
        var maximized = await _settingsStorage.GetIsWindowMaximized();
        if (maximized)
        {
            return new Coordinates(356, SystemParameters.PrimaryScreenHeight);
        }

        var windowSize = await _settingsStorage.GetInitialWindowSize();
        return new Coordinates(356, windowSize.Y);
    }

    /// <summary>
    /// Closing is passed to the window manager by description string; this method does not check on
    /// its own that such a dialog is open.
    /// </summary>
    protected async Task TryCloseDialog(string description)
    {
        await _dialogWindowManager.CloseDialogWindow(description);
    }

    protected async Task TryCloseDialog<T>() where T : Screen
    {
        await _dialogWindowManager.CloseDialogWindow<T>();
    }
}
