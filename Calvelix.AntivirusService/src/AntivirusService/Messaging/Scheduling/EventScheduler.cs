/*
 * Publishes a new T through the aggregator at each interval once started; the repeating timer
 * keeps firing until Stop. The scheduler also subscribes itself to the aggregator when it is
 * constructed.
 */
using Calvelix.Messaging;

using System;
using Timer = System.Timers.Timer;

namespace Calvelix.AntivirusService.Messaging.Scheduling;

public class EventScheduler<T> : IEventScheduler where T : class, IEvent, new() 
{
    private readonly IEventAggregator _eventAggregator;
    private readonly Timer _timer;

    public EventScheduler(IEventAggregator eventAggregator,
        TimeSpan interval)
    {
        _eventAggregator = eventAggregator;

        _timer = CreateTimer(interval);

        _eventAggregator.Subscribe(this);
    }

    public void Start()
    {
        _timer.Start();
    }

    public void Stop()
    {
        _timer.Stop();
    }

    private Timer CreateTimer(TimeSpan interval)
    {
        // The interval is converted to milliseconds, e.g. TimeSpan.FromMinutes(5) becomes 300000;
        // AutoReset makes the timer fire repeatedly instead of once.
        var timer = new Timer(interval.TotalMilliseconds) { AutoReset = true };

        timer.Elapsed += OnIntervalElapsed;
        
        return timer;
    }

    private async void OnIntervalElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        await _eventAggregator.PublishAsync(new T());
    }
}
