/*
 * Lets Quartz get job instances from the Autofac scope by resolving the job type recorded in the
 * job detail. Jobs are disposed when Quartz hands them back.
 */
using System;
using Autofac;
using Quartz;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public sealed class QuartzJobFactory : Quartz.Spi.IJobFactory
    {
        private readonly ILifetimeScope _container;

        public QuartzJobFactory(ILifetimeScope container)
        {
            _container = container;
        }

        public IJob NewJob(TriggerFiredBundle bundle, Quartz.IScheduler scheduler)
        {
            // Null when the resolved object is not a Quartz job.
            return _container.Resolve(bundle.JobDetail.JobType) as IJob;
        }

        public void ReturnJob(IJob job)
        {
            if (job is IDisposable disposable)
                disposable.Dispose();
        }
    }
}
