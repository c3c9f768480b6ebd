/*
 * Dialog view model that confirms stopping real-time scanning. Confirm closes the dialog and asks
 * for admin rights. Only if they are granted does it stop scanning and record an off event, tagged
 * with whether the dialog came from the tray. Instances compare equal by type alone.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using TelleRen.Analytics;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Clients;
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Antivirus;

public class RealtimeOffConfirmViewModel : DialogScreen
{
    private readonly SettingsStorage _settings;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly IAdminRights _adminRights;
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    private readonly bool _isCalledFromTray;

    public RealtimeOffConfirmViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, IRealtimeProtectionClient realtimeProtectionClient, SettingsStorage settings, IAdminRights adminRights,
        IAntivirusAnalytics antivirusAnalytics, ICultureController cultureController, bool isCalledFromTray)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _settings = settings;
        _adminRights = adminRights;
        _antivirusAnalytics = antivirusAnalytics;
        _realtimeProtectionClient = realtimeProtectionClient;
        _isCalledFromTray = isCalledFromTray;
    }

    public Action CloseAction => async () => await TryCloseAsync();

    public async Task Confirm()
    {
        // The dialog closes before the elevation request, so it is gone whether or not rights are
        // granted.
        await TryCloseAsync();

        // If elevation is refused, scanning keeps running and no analytics event is sent.
        if (!await _adminRights.Grant()) return;

        await _realtimeProtectionClient.StopScanning();

        _antivirusAnalytics.TriggerOffEvent(_isCalledFromTray);
    }

    /// <summary>
    /// Any two instances of this class are equal and hash alike, whatever their injected services
    /// or tray flag; null or another type is unequal.
    /// </summary>
    public override bool Equals(object obj) => GetType() == obj?.GetType();

    public override int GetHashCode() => GetType().GetHashCode();
}
