/*
 * Declares asynchronous access to a scheduler from the Quartz library, named with its full Quartz
 * prefix.
 */
using System.Threading.Tasks;
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

public interface ISchedulerProvider
{
    Task<Quartz.IScheduler> GetScheduler();
}
