using Calvelix.Messaging;
using System;

namespace Calvelix.AntivirusService.Messaging.Scheduling;

/// <summary>
/// Contract of EventSchedulerFactory, as its callers use it.
/// </summary>
public interface IEventSchedulerFactory
{
    void StartNew<T>(TimeSpan interval) where T : class, IEvent, new();
    IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, IEvent, new();
}
