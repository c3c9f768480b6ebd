/*
 * Creates EventScheduler instances bound to the shared aggregator. CreateNew returns a stopped
 * scheduler for the caller to start and stop, while StartNew starts one at once and keeps no
 * reference to it.
 */
using Calvelix.Messaging;

using System;

namespace Calvelix.AntivirusService.Messaging.Scheduling;

public class EventSchedulerFactory : IEventSchedulerFactory
{
    private readonly IEventAggregator _eventAggregator;

    public EventSchedulerFactory(IEventAggregator eventAggregator) 
    {
        _eventAggregator = eventAggregator;
    }

    public void StartNew<T>(TimeSpan interval) where T : class, IEvent, new()
    {
        CreateNew<T>(interval).Start();
    }

    public IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, IEvent, new()
    {
        return new EventScheduler<T>(_eventAggregator, interval);
    }
}
