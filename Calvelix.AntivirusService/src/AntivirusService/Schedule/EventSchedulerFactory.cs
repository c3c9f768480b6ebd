/*
 * Creates EventScheduler instances that all share the injected event aggregator. CreateNew returns
 * one stopped for the caller to start, and StartNew starts one at once.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Schedule
{
    public class EventSchedulerFactory : IEventSchedulerFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public EventSchedulerFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void StartNew<T>(TimeSpan interval) where T : class, IEvent, new()
        {
            // StartNew keeps no reference to the scheduler, so it cannot be stopped later through
            // this factory.
            var eventBasedScheduler = CreateNew<T>(interval);
            eventBasedScheduler.Start();
        }

        public IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, IEvent, new()
        {
            return new EventScheduler<T>(_eventAggregator, interval);
        }
    }
}
