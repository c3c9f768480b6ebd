/*
 * Holds the state of the app settings screen. It starts with crash reporting off and an empty
 * culture list, fills both from settings storage and the culture controller when AppStarting
 * arrives, and afterwards follows CrashReportingChanged for the crash reporting flag only. Each
 * change goes through UpdateState, which builds a new record with a with-expression instead of
 * editing the old one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.StateTracking;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Settings.StateTrackers.States;

namespace Calvelix.Settings.StateTrackers;

public class AppSettingsStateTracker : StateTrackerBase<AppSettingsState>, IHandle<CrashReportingChanged>, IHandle<AppStarting>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly ICultureController _cultureController;

    public AppSettingsStateTracker(
        ISettingsStorage settingsStorage,
        ICultureController cultureController)
        : base(GetInitialState())
    {
        _settingsStorage = settingsStorage;
        _cultureController = cultureController;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        // The storage read is awaited inside the update delegate, so the new state is produced
        // only after the saved value arrives.
        await UpdateState(
            async state =>
                state with
                {
                    SendCrashReportsEnabled = await _settingsStorage.GetSendCrashReports(),
                    AvailableCultures = _cultureController.GetAvailableCultures()
                });
    }

    public async Task HandleAsync(CrashReportingChanged message, CancellationToken cancellationToken)
    {
        // Takes the flag straight from the event without reading storage again.
        await UpdateState(state => state with { SendCrashReportsEnabled = message.IsOn });
    }

    /// <summary>
    /// Used as the base constructor argument, so the tracker has a valid state before any event is
    /// handled.
    /// </summary>
    private static AppSettingsState GetInitialState() =>
        new()
        {
            SendCrashReportsEnabled = false,
            AvailableCultures = new List<CultureInfo>()
        };
}
