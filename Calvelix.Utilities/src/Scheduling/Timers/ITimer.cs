/*
 * Declares timer control: start, pause, stop, running state and time until the next elapse.
 */
using System;

namespace Calvelix.Utilities.Scheduling.Timers;

public interface ITimer
{
    bool IsRunning { get; }
    void Start();
    void Pause();
    void Stop();
    TimeSpan GetTimeUntilNextElapse();
};
