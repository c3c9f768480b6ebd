/*
 * Confirmation dialog that runs a caller-supplied action once the user confirms. The factory
 * delegate takes that action, and PrimaryAction closes the dialog before invoking it
 * synchronously.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Antivirus;

public class RestoreAndExcludeThreatsViewModel : DialogScreen
{
    private readonly System.Action _primaryAction;

    private bool _isRestoreConfirmed;

    public RestoreAndExcludeThreatsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ILegacyDialogManager dialogManager, ICultureController cultureController, System.Action primaryAction) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _primaryAction = primaryAction;
    }

    /// <summary>
    /// Callers supply only the primary action; the other dependencies come from whatever resolves
    /// the factory.
    /// </summary>
    public delegate RestoreAndExcludeThreatsViewModel Factory(System.Action primaryAction);

    public bool IsRestoreConfirmed
    {
        get => _isRestoreConfirmed;
        set => Set(ref _isRestoreConfirmed, value);
    }

    [SuppressMessage("Critical Code Smell", "S1186:Methods should not be empty", Justification = "Close button doesn't have functionality.")]
    public System.Action CloseAction => async () => await TryCloseAsync();

    public async Task PrimaryAction()
    {
        await TryCloseAsync();

        // The action runs after the close has completed, so an exception from it surfaces through
        // this task after the dialog has already gone.
        _primaryAction.Invoke();
    }
}
