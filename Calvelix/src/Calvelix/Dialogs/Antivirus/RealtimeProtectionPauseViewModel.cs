/*
 * Handles the user's choice of how long to pause real-time protection. The dialog always closes
 * first. A Manual choice hands off to a separate confirm-off dialog. Any other choice requires
 * admin rights, then pauses the real-time client for the option's duration and records an
 * analytics event tagged with whether the dialog came from the tray.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace Calvelix.Dialogs.Antivirus;

public class RealtimeProtectionPauseViewModel : DialogScreen
{
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly ILegacyAntivirusDialogManager _dialogManager;
    private readonly IAdminRights _adminRights;
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    /// <summary>
    /// This flag is passed on to both the confirm-off dialog and the pause analytics event.
    /// </summary>
    private readonly bool _isCalledFromTray;

    public RealtimeProtectionPauseViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ILegacyAntivirusDialogManager antivirusDialogManager,
        IRealtimeProtectionClient realtimeProtectionClient,
        IAdminRights adminRights,
        IAntivirusAnalytics antivirusAnalytics,
        ICultureController cultureController,
        bool isCalledFromTray) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
        _adminRights = adminRights;
        _antivirusAnalytics = antivirusAnalytics;
        _dialogManager = antivirusDialogManager;
        _isCalledFromTray = isCalledFromTray;
    }

    [SuppressMessage("Critical Code Smell", "S1186:Methods should not be empty", Justification = "Close button doesn't have functionality.")]
    public System.Action CloseAction => async () => { await TryCloseAsync();};


    public async Task PauseRealtimeProtection(PauseOptions pauseOption)
    {
        await TryCloseAsync();

        if (pauseOption == PauseOptions.Manual)
        {
            await _dialogManager.LegacyShowRealtimeConfirmOff(_isCalledFromTray);
            return;
        }

        // If elevation is refused, nothing is paused and no event is sent, and the dialog is
        // already closed.
        if (!await _adminRights.Grant())
        {
            return;
        }

        await _realtimeProtectionClient.Pause(pauseOption.ToTime());

        _antivirusAnalytics.TriggerRealtimePauseEvent(pauseOption, _isCalledFromTray);
    }

    /// <summary>
    /// Equality is by runtime type alone, so any two instances compare equal regardless of the tray
    /// flag, and GetHashCode matches this.
    /// </summary>
    public override bool Equals(object obj)
    {
        return GetType() == obj?.GetType();
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
}
