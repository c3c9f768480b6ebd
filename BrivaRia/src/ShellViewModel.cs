/*
 * Root conductor of the app, with one active screen at a time. Event-aggregator messages choose
 * what to show: the home and diagnostics screens replace each other as the active item, while the
 * warning, failure, restart and sent-ID view models open as modal dialogs over it. Every screen is
 * a single injected instance that is reused on each request. While a dialog is open, the main
 * window is dimmed to half opacity, and a set of open dialogs stops the same dialog from opening
 * twice.
 */
namespace BrivaRia;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Diagnostics;
using Diagnostics.Messages;
using Home.ViewModels;
using Home.Messages;
using Conductor = Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.OneActive;

public class ShellViewModel : Conductor,
    IHandle<ShowResetWarningModalMessage>,
    IHandle<ShowDiagnosticsMessage>,
    IHandle<ShowHomeMessage>,
    IHandle<ShowDiagnosticsFailureMessage>,
    IHandle<ShowResetFailureMessage>,
    IHandle<ShowNetworkResetRestartRecommendedMessage>, 
    IHandle<ShowDiagnosticsSentWithIdMessage>
{
    private readonly IWindowManager _windowManager;

    private readonly ResetWarningModalViewModel _resetWarningModalViewModel;
    private readonly ResetFailureModalViewModel _resetFailureModalViewModel;
    private readonly DiagnosticsViewModel _diagnosticsViewModel;
    private readonly DiagnosticsFailureViewModel _diagnosticsFailureViewModel;
    private readonly ComputerRestartRequiredViewModel _computerRestartRequiredViewModel;
    private readonly DiagnosticsSentWithIdViewModel _diagnosticsSentWithIdViewModel;
    
    /// <summary>
    /// Read and changed only inside the UI-thread callback in ShowModal.
    /// </summary>
    private readonly HashSet<AppScreen> _currentlyOpenDialogs = new();

    public ShellViewModel(
        HomeViewModel homeViewModel,
        IWindowManager windowManager,
        ResetWarningModalViewModel resetWarningModalViewModel,
        DiagnosticsViewModel diagnosticsViewModel,
        DiagnosticsFailureViewModel diagnosticsFailureViewModel,
        ResetFailureModalViewModel resetFailureModalViewModel,
        ComputerRestartRequiredViewModel computerRestartRequiredViewModel,
        DiagnosticsSentWithIdViewModel diagnosticsSentWithIdViewModel)
    {
        this.Home = homeViewModel;

        _windowManager = windowManager;
        _resetWarningModalViewModel = resetWarningModalViewModel;
        _diagnosticsViewModel = diagnosticsViewModel;
        _diagnosticsFailureViewModel = diagnosticsFailureViewModel;
        _resetFailureModalViewModel = resetFailureModalViewModel;
        _computerRestartRequiredViewModel = computerRestartRequiredViewModel;
        _diagnosticsSentWithIdViewModel = diagnosticsSentWithIdViewModel;

        // Ties Home's activation and deactivation to the shell's own lifecycle.
        this.Home.ActivateWith(this);
    }

    public HomeViewModel Home { get; }

    public Task HandleAsync(ShowDiagnosticsFailureMessage message, CancellationToken cancellationToken)
    {
        return ShowModal(_diagnosticsFailureViewModel);
    }

    public Task HandleAsync(ShowDiagnosticsMessage message, CancellationToken cancellationToken)
    {
        return Show(_diagnosticsViewModel);
    }

    public Task HandleAsync(ShowDiagnosticsSentWithIdMessage message, CancellationToken cancellationToken)
    {
        return ShowModal(_diagnosticsSentWithIdViewModel);
    }

    /// <summary>
    /// With ShowSuccessAnimation true, Home shows the animation for about one second and then
    /// clears it. If the token is cancelled during the delay, Task.Delay throws and the flag keeps
    /// its value.
    /// </summary>
    public async Task HandleAsync(ShowHomeMessage message, CancellationToken cancellationToken)
    {
        await ShowHome();
        Home.ShowSuccessAnimation = message.ShowSuccessAnimation;
        await Task.Delay(1000, cancellationToken);
        Home.ShowSuccessAnimation = false;
    }

    public Task HandleAsync(ShowNetworkResetRestartRecommendedMessage message, CancellationToken cancellationToken)
    {
        return ShowModal(_computerRestartRequiredViewModel);
    }

    public async Task HandleAsync(ShowResetFailureMessage message, CancellationToken cancellationToken)
    {
        // Set before the dialog opens, so the dialog shows this message.
        _resetFailureModalViewModel.ErrorMessage = message.ErrorMessage;
        await ShowModal(_resetFailureModalViewModel);
    }

    public async Task HandleAsync(ShowResetWarningModalMessage message, CancellationToken cancellationToken)
    {
        await ShowModal(_resetWarningModalViewModel);
    }

    public async Task ShowHome()
    {
        await Show(this.Home);
    }

    private async Task Show(AppScreen screen)
    {
        await this.ActivateItemAsync(screen);
    }

    private Task ShowModal(AppScreen screen)
    {
        // The work is queued on the UI thread and this method returns a completed task at once, so
        // message handlers do not wait for the user to close the dialog.
        Execute.BeginOnUIThread(async () =>
        {
            if (_currentlyOpenDialogs.Contains(screen))
                return;

            _currentlyOpenDialogs.Add(screen);
            DimMainScreen(true);
            await _windowManager.ShowDialogAsync(screen);

            // Runs after the dialog closes, so the same dialog can be opened again and the main
            // window returns to full opacity.
            _currentlyOpenDialogs.Remove(screen);
            DimMainScreen(false);
        });
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// Does nothing when there is no current Application or no main window.
    /// </summary>
    private static void DimMainScreen(bool isModalActive)
    {
        Window? mainWindow = Application.Current?.MainWindow;
        if (mainWindow is not null)
        {
            mainWindow.Opacity = isModalActive ? .5 : 1;
        }
    }
}
