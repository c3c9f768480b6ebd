/*
 * Declares a stopwatch with running state, elapsed time, and start, stop, restart and reset.
 */
using System;

namespace Calvelix.Utilities.Timing;

public interface IStopwatch
{
    bool IsRunning { get; }
    TimeSpan Elapsed { get; }
    void Start();
    void Stop();
    void Restart();
    void Reset();
}
