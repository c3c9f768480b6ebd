/*
 * Hosts a trusted apps management view model inside a dialog. Initialization loads that inner
 * model. The inner model's CloseRequested event closes the dialog and then removes its own
 * handler.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.TrustedApps.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Antivirus.TrustedApps;
public class TrustedAppsManageDialogViewModel : DialogScreen
{
    /// <summary>
    /// The handler is kept in a field so the same delegate instance can later be removed from
    /// CloseRequested.
    /// </summary>
    private readonly System.Action _closeRequestedHandler;

    public TrustedAppsManageDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        TrustedAppsManageViewModel trustedAppsManageViewModel) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        TrustedAppsManageViewModel = trustedAppsManageViewModel;

        _closeRequestedHandler = async () => await OnCloseRequested();
        TrustedAppsManageViewModel.CloseRequested += _closeRequestedHandler;
    }

    public TrustedAppsManageViewModel TrustedAppsManageViewModel { get; }

    /// <summary>
    /// Initialization finishes when the inner model's Load task does.
    /// </summary>
    internal override Task InitializeAsync() => TrustedAppsManageViewModel.Load();

    public System.Action CloseAction => async () => await TryCloseAsync();

    private async Task OnCloseRequested()
    {
        await TryCloseAsync();
        TrustedAppsManageViewModel.CloseRequested -= _closeRequestedHandler;
    }
}
