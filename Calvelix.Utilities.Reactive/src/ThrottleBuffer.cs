/*
 * Each source item restarts a one-shot delay on the given scheduler; when it fires with no newer
 * item, the gathered list goes to the observer and a new list starts. A single lock serializes the
 * item, timer, completion and disposal callbacks. Completion flushes leftover items first.
 */
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Calvelix.Utilities.Reactive;

// Data structure that given observable source sequence produces buffers that contain items produced in rapid succession
// and after inactivity for a certain time emits items as a new buffer
public class ThrottleBuffer<T> : IDisposable
{
    private readonly IObserver<IList<T>> _observer;
    private readonly IScheduler _scheduler;
    private readonly TimeSpan _inactivityGap;
    private readonly object _lock = new();
    private readonly IDisposable _subscription;
    /// <summary>
    /// Pending inactivity timer; null until the first item arrives.
    /// </summary>
    private IDisposable? _timer;
    private List<T> _buffer = [];

    public ThrottleBuffer(
        IObservable<T> observable,
        IObserver<IList<T>> observer,
        IScheduler scheduler,
        TimeSpan inactivityGap)
    {
        _observer = observer;
        _scheduler = scheduler;
        _inactivityGap = inactivityGap;

        _subscription = observable.Subscribe(OnNext, OnError, OnCompleted);
    }

    public void Dispose()
    {
        lock (_lock)
        {
            _timer?.Dispose();
            _subscription.Dispose();
        }
    }

    private void OnNext(T value)
    {
        lock (_lock)
        {
            // Restarting the countdown measures the gap from the latest item: with a 500 ms gap,
            // items at 0 and 400 ms flush together at 900 ms.
            _timer?.Dispose();

            _buffer.Add(value);

            _timer = StartTimer();
        }
    }

    private void OnError(Exception error)
    {
        lock (_lock)
        {
            _observer.OnError(error);
        }
    }

    private void OnCompleted()
    {
        lock (_lock)
        {
            _timer?.Dispose();

            if (_buffer.Count > 0)
            {
                // Swapping in a new list leaves the emitted one untouched by later adds.
                var buffer = _buffer;

                _buffer = [];

                _observer.OnNext(buffer);
            }

            _observer.OnCompleted();
        }
    }

    private IDisposable StartTimer()
    {
        // Disposing this subscription before the delay elapses cancels the flush.
        return Observable.Return(Unit.Default)
            .Delay(_inactivityGap, _scheduler)
            .Subscribe(_ => InactivityGapElapsed());
    }

    private void InactivityGapElapsed()
    {
        lock (_lock)
        {
            var buffer = _buffer;
            
            _buffer = [];
            
            _observer.OnNext(buffer);
        }
    }
}
