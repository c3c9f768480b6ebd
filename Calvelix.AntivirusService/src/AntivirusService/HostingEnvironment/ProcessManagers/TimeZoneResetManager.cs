/*
 * Clears the cached culture and time-zone data whenever Windows reports a system time change, so
 * later local-time conversions use the new settings. The subscription is created by the field
 * initializer and lasts until Dispose.
 */
using System;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Win32;

namespace Calvelix.AntivirusService.HostingEnvironment.ProcessManagers;

public class TimeZoneResetManager : IDisposable
{
    private readonly IDisposable _subscription = SubscribeToSystemTimeChanges();

    public void Dispose()
    {
        _subscription?.Dispose();
    }

    private static IDisposable SubscribeToSystemTimeChanges()
    {
        return Observable.FromEventPattern(
                e => SystemEvents.TimeChanged += e,
                e => SystemEvents.TimeChanged -= e)
            .Select(_ => Unit.Default)
            .Throttle(TimeSpan.FromSeconds(1))
            .Subscribe(_ => ResetTimeZone());
    }

    private static void ResetTimeZone()
    {
        CultureInfo.CurrentCulture.ClearCachedData();
        TimeZoneInfo.ClearCachedData();
    }
}
