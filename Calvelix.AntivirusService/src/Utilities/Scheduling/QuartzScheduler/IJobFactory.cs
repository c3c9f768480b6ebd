/*
 * Builds a Quartz job detail for a job-data type from a JobContext.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public interface IJobFactory
    {
        IJobDetail CreateJob<T>(JobContext jobContext) where T : IJobData;
    }
}
