using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Domain.VPN;

namespace Calvelix.Dialogs.PauseVpn;

/// <summary>
/// Lets the user pause the VPN for one of the scheduled durations (five minutes, thirty minutes,
/// two hours); the pause starts and the dialog closes.
/// </summary>
public class PauseVpnDialogViewModel : DialogScreen
{
    private readonly IVpnConnectionManager _vpnConnectionManager;

    public PauseVpnDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController, IVpnConnectionManager vpnConnectionManager)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _vpnConnectionManager = vpnConnectionManager;
    }

    public Task PauseForFiveMinutes() => Pause(TimeSpan.FromMinutes(5));

    public Task PauseForThirtyMinutes() => Pause(TimeSpan.FromMinutes(30));

    public Task PauseForTwoHours() => Pause(TimeSpan.FromHours(2));

    public Task Close() => TryCloseAsync();

    private async Task Pause(TimeSpan duration)
    {
        await _vpnConnectionManager.EnablePauseAsync(duration, ConnectionChangeIntent.Pause);
        await TryCloseAsync();
    }
}
