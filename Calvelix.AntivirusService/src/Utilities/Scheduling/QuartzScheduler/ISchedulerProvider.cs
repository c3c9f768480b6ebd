/*
 * Gives asynchronous access to the underlying Quartz scheduler.
 */
using System.Threading.Tasks;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public interface ISchedulerProvider
    {
        Task<Quartz.IScheduler> GetScheduler();
    }
}
