/*
 * Declares building a Quartz job detail from a JobContext for job data type T.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

public interface IJobFactory
{
    IJobDetail CreateJob<T>(JobContext jobContext) where T : IJobData;
}
