using Calvelix.Utilities.Scheduling.Factories;

namespace Calvelix.Utilities.Scheduling;

public class SchedulerFactory : ISchedulerFactory
{
    private readonly ITimerFactory _timerFactory;

    public SchedulerFactory(ITimerFactory timerFactory)
    {
        _timerFactory = timerFactory;
    }

    public IScheduler CreateScheduler()
    {
        // Each call builds a new Scheduler, and all of them share the one timer factory.
        return new Scheduler(_timerFactory);
    }
}
