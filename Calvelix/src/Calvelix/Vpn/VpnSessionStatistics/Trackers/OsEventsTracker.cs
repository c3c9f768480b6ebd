/*
 * Records operating-system events into the current VPN session's analytics. Session endings, power
 * changes and lock or unlock switches are each turned into a short event name. That name is
 * appended, with a Unix-millisecond timestamp, to the session's OsEvents list through the base
 * class's UpdateSessionAnalytics. Names come from fixed mappings, and any reason or power state
 * outside them is still recorded, under the name unknown.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Calvelix.Application.Events.MachineShutdown;
using Calvelix.Common.PowerProfile.Events;
using Calvelix.Domain.Computer.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Trackers;

namespace Calvelix.VPN.VpnSessionStatistics.Trackers
{
    public class OsEventsTracker : AnalyticsTracker,
        IHandle<SessionSwitched>,
        IHandle<PowerStateChanged>,
        IHandle<MachineSessionEnding>
    {
        private readonly ITimeProvider _timeProvider;

        public OsEventsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository,
            ISessionAnalyticsTracker sessionTracker,
            ITimeProvider timeProvider) : base(vpnStatisticsRepository, sessionTracker)
        {
            _timeProvider = timeProvider;
        }

        public async Task HandleAsync(MachineSessionEnding message, CancellationToken cancellationToken)
        {
            // Logoff maps to logout and Shutdown maps to shutdown; any other reason still adds an
            // entry, named unknown.
            string osEventName = message.Reason switch
            {
                ReasonSessionEnding.Logoff => "logout",
                ReasonSessionEnding.Shutdown => "shutdown",
                _ => "unknown"
            };
            await AddOsEvent(osEventName);
        }

        public async Task HandleAsync(PowerStateChanged message, CancellationToken cancellationToken)
        {
            // Both resume variants collapse into one resume name, so the two kinds of wake cannot
            // be told apart in the stored events.
            string osEventName = message.State switch
            {
                Common.PowerProfile.Models.PowerState.ResumeSuspend => "resume",
                Common.PowerProfile.Models.PowerState.ResumeAutomatic => "resume",
                Common.PowerProfile.Models.PowerState.Suspend => "sleep",
                _ => "unknown"
            };
            await AddOsEvent(osEventName);
        }

        public async Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
        {
            await AddOsEvent(message.IsLocked ? "lock" : "unlock");
        }

        private async Task AddOsEvent(string osEventName)
        {
            await UpdateSessionAnalytics(analytics =>
            {
                // The timestamp is read inside the callback, so it reflects when the update runs
                // rather than when the message arrived.
                analytics.OsEvents.Add(new OsEvent
                {
                    EventUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds(),
                    EventName = osEventName
                });
            });
        }
    }
}
