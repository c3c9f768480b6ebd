/*
 * Declares an async call that records service-not-running event data together with the app start
 * time.
 */
using Calvelix.Domain.ServiceNotRunning;

namespace Calvelix.Application.BackgroundService.Analytics;

public interface IBackgroundServiceAnalytics
{
    Task TrackEvent(
        ServiceNotRunningEventArgs serviceNotRunningEventArgs,
        DateTime appStartTime);
}
