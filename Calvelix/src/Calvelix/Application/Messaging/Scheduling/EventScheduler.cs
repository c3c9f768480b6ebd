/*
 * Publishes a new T on the event aggregator each time a repeating System.Timers.Timer elapses,
 * between Start and Stop. Elapsed is raised on a thread-pool thread and
 * PublishOnCurrentThreadAsync delivers the event there, so handlers do not run on the UI thread.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using Caliburn.Micro;

namespace Calvelix.Application.Messaging.Scheduling
{
    public class EventScheduler<T> : IEventScheduler where T : class, new()
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Timer _timer;

        public EventScheduler(IEventAggregator eventAggregator, TimeSpan interval)
        {
            _eventAggregator = eventAggregator;
            _timer = CreateTimer(interval);
        }

        public void Start() => _timer.Start();

        public void Stop() => _timer.Stop();

        private Timer CreateTimer(TimeSpan interval)
        {
            // Timer throws an ArgumentException when the interval is zero, negative or larger than
            // Int32.MaxValue milliseconds.
            var timer = new Timer(interval.TotalMilliseconds) { AutoReset = true };
            timer.Elapsed += OnIntervalElapsed;
            return timer;
        }

        private async void OnIntervalElapsed(object sender, ElapsedEventArgs e) =>
            await _eventAggregator.PublishOnCurrentThreadAsync(Activator.CreateInstance<T>());
    }
}
