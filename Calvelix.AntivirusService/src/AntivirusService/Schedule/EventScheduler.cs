/*
 * Once started, publishes a new instance of event type T through the aggregator at every interval,
 * using a repeating System.Timers timer. Stop pauses publishing and Start resumes it. The
 * constructor also subscribes the scheduler to the aggregator.
 */
using System;
using System.Timers;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Schedule
{
    public class EventScheduler<T> : IEventScheduler where T : class, IEvent, new()
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Timer _aggregateTimer;

        public EventScheduler(IEventAggregator eventAggregator, TimeSpan interval)
        {
            _eventAggregator = eventAggregator;
            _aggregateTimer = CreateTimer(interval);

            _eventAggregator.Subscribe(this);
        }

        public void Start()
        {
            _aggregateTimer.Start();
        }

        public void Stop()
        {
            _aggregateTimer.Stop();
        }

        private Timer CreateTimer(TimeSpan interval)
        {
            // The interval is given in milliseconds, so one minute gives 60000. A zero or negative
            // interval makes the Timer constructor throw.
            var timer = new Timer(interval.TotalMilliseconds)
            {
                AutoReset = true
            };

            // Elapsed runs on a thread-pool thread, so a slow publish can overlap the next tick.
            timer.Elapsed += async (_, _) => await _eventAggregator.PublishAsync(new T());

            return timer;
        }
    }
}
