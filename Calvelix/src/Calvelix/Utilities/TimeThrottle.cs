using System;

namespace Calvelix.Utilities;

/// <summary>
/// Lets one call through per interval: <see cref="Check"/> answers true when the interval has passed
/// since the last call it let through.
/// </summary>
public class TimeThrottle
{
    private readonly TimeSpan _interval;
    private readonly object _lock = new();
    private DateTime? _lastPassed;

    public TimeThrottle(TimeSpan interval)
    {
        _interval = interval;
    }

    public bool Check()
    {
        lock (_lock)
        {
            var now = DateTime.UtcNow;
            if (_lastPassed.HasValue && now - _lastPassed.Value < _interval)
            {
                return false;
            }

            _lastPassed = now;
            return true;
        }
    }
}
