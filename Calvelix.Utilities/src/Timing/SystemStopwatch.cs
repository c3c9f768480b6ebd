using System;
using System.Diagnostics;

namespace Calvelix.Utilities.Timing;

/// <summary>
/// Restart zeroes the time and keeps running; Reset zeroes it and stops.
/// </summary>
public class SystemStopwatch : IStopwatch
{
    private readonly Stopwatch _stopwatch = new();

    public bool IsRunning => _stopwatch.IsRunning;

    public TimeSpan Elapsed => _stopwatch.Elapsed;

    public void Start() => _stopwatch.Start();

    public void Stop() => _stopwatch.Stop();

    public void Restart() => _stopwatch.Restart();

    public void Reset() => _stopwatch.Reset();
}
