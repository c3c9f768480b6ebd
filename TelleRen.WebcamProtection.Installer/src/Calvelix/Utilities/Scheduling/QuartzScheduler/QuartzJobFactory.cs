/*
 * Lets Quartz create jobs by resolving each fired job detail's type from an Autofac scope, so an
 * interface type resolves to its registration; disposable jobs are disposed when returned.
 */
using System;
using Autofac;
using Quartz;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public sealed class QuartzJobFactory : IJobFactory
    {
        private readonly ILifetimeScope _container;

        public QuartzJobFactory(ILifetimeScope container)
        {
            _container = container;
        }
        
        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            // The as cast yields null when the resolved object is not a Quartz IJob.
            return _container.Resolve(bundle.JobDetail.JobType) as IJob;
        }

        public void ReturnJob(IJob job)
        {
            (job as IDisposable)?.Dispose();
        }
    }
}
