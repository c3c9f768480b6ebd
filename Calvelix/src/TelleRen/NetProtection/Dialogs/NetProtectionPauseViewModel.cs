using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.NetProtection.Analytics;
using Calvelix.Application.Languages;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.NetProtection.Dialogs;

/// <summary>
/// Lets the user pause web protection for a chosen period; Manual turns it off until the user
/// turns it on again. The dialog closes before the request is sent.
/// </summary>
public class NetProtectionPauseViewModel : DialogScreen
{
    private readonly INetProtectionClient _netProtectionClient;
    private readonly INetProtectionAnalytics _netProtectionAnalytics;

    public NetProtectionPauseViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        INetProtectionClient netProtectionClient,
        INetProtectionAnalytics netProtectionAnalytics) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _netProtectionClient = netProtectionClient;
        _netProtectionAnalytics = netProtectionAnalytics;
        Title = GetTranslation("Antivirus_NetProtectionPauseDialog_Title");
        Description = GetTranslation("Antivirus_NetProtectionPauseDialog_Description");
    }

    public ITranslation Title { get; }

    public ITranslation Description { get; }

    public async Task PauseNetProtection(PauseOptions pauseOption)
    {
        // Closing first means that if Stop or Pause fails, the dialog is already gone and the user
        // has to reopen it to try again.
        await TryCloseAsync();

        // Manual has no duration, so it calls Stop instead of Pause. This path records no
        // analytics event.
        if (pauseOption == PauseOptions.Manual)
        {
            await _netProtectionClient.Stop();
            return;
        }

        // The chosen option is turned into a pause length. Paused is reported only when the
        // service call succeeds.
        var pauseTime = pauseOption.ToTime();
        (await _netProtectionClient.Pause(pauseTime))
            .OnSuccess(() => _netProtectionAnalytics.Paused(pauseTime));
    }

    public async Task Cancel()
    {
        // The cancellation is recorded only after the close completes, so a failed close logs
        // nothing.
        await TryCloseAsync();
        _netProtectionAnalytics.PauseCancelled();
    }
}
