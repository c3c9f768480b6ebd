/*
 * Builds a Quartz job detail of type IJob<T>, identified by the context's name and carrying its
 * data through SetJobData.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class JobFactory : IJobFactory
    {
        public IJobDetail CreateJob<T>(JobContext jobContext) where T : IJobData
        {
            var builder = JobBuilder.Create<IJob<T>>().WithIdentity(jobContext.Name);
            return builder
                .SetJobData(jobContext.Data)
                .Build();
        }
    }
}
