/*
 * Contract for the realtime protection scanner. It can be started (reporting success), stopped,
 * disabled permanently, paused for a given time, synchronized, and its status can be read.
 * Subscribers receive events for file and behavior threats, pauses and extensions, start failures,
 * and status changes, which come with a reason.
 */
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.RealtimeProtection.Events;
using TelleRen.Core.Contracts.RealtimeProtection.Models;

namespace TelleRen.Core.Contracts.RealtimeProtection;

public interface IRealtimeProtectionScanner
{
    event EventHandler<BehaviorThreatFound> BehaviorThreatFound;
    event EventHandler<TimeSpan> Paused;
    event EventHandler<TimeSpan> PauseExtended;
    event EventHandler<RealtimeProtectionStartFailed> StartFailed;
    event EventHandler<RealtimeProtectionStatusChanged> StatusChanged;
    event EventHandler<ThreatFound> ThreatFound;

    RealtimeProtectionStatus Status { get; }

    Task<bool> Start();
    Task Stop();
    Task DisablePermanently();
    Task Pause(TimeSpan pauseTime);
    Task Synchronize();
}
