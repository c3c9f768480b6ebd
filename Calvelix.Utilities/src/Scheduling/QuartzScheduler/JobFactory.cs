/*
 * Builds a Quartz job detail whose job type is the IJob<T> interface, named from the context and
 * carrying its data.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class JobFactory : IJobFactory
    {
        public IJobDetail CreateJob<T>(JobContext jobContext) where T : IJobData
        {
            return JobBuilder.Create<IJob<T>>()
                .WithIdentity(jobContext.Name)
                .SetJobData(jobContext.Data)
                .Build();
        }
    }
}
