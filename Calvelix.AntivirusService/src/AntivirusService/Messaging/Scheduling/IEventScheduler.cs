using Calvelix.Messaging;
using System;
using Timer = System.Timers.Timer;

namespace Calvelix.AntivirusService.Messaging.Scheduling;

/// <summary>
/// Contract of EventScheduler, as its callers use it.
/// </summary>
public interface IEventScheduler
{
    void Start();
    void Stop();
}
