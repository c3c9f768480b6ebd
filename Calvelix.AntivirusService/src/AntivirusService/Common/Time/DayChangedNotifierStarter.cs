/*
 * Once the service reports that it has started, this registers the day-change job with the
 * scheduler and then starts the scheduler. All scheduler access goes through the Locked wrapper's
 * Execute.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Common.Time;

public class DayChangedNotifierStarter : IHandle<ServiceStarted>
{
    private readonly Locked<IScheduler> _scheduler;

    public DayChangedNotifierStarter(IScheduler scheduler, IEventAggregator eventAggregator)
    {
        _scheduler = new Locked<IScheduler>(scheduler);

        // Subscribing in the constructor means ServiceStarted is handled only if this object has
        // been resolved before that event is published.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        await _scheduler.Execute(async scheduler =>
        {
            // The job is added before Start is called, so it is already registered when the
            // scheduler begins running.
            await scheduler.AddOrUpdateJob(new NotifyDayChangedJobData(), new CronSchedule(0, 0));
            await scheduler.Start();
        });
    }
}
