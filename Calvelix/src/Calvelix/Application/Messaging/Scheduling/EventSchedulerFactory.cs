/*
 * Creates event schedulers that all share one injected aggregator. StartNew starts a scheduler
 * right away but keeps no reference to it, so nothing can stop it through this factory. CreateNew
 * returns the scheduler so the caller can start and stop it.
 */
using System;
using Caliburn.Micro;

namespace Calvelix.Application.Messaging.Scheduling
{
    public class EventSchedulerFactory : IEventSchedulerFactory
    {
        private readonly IEventAggregator _eventAggregator;

        public EventSchedulerFactory(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void StartNew<T>(TimeSpan interval) where T : class, new() => CreateNew<T>(interval).Start();

        public IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, new() => new EventScheduler<T>(_eventAggregator, interval);
    }
}
