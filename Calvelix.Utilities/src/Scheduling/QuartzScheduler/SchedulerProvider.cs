/*
 * Creates one Quartz scheduler per provider on first request, caches it and installs the injected
 * job factory so Quartz builds jobs through it. The cached scheduler is reused until it is shut
 * down; after that, the next request configures a new one.
 */
using NLog;
using Quartz;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Quartz.Impl;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class SchedulerProvider : ISchedulerProvider
    {
        private readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly Quartz.Spi.IJobFactory _jobFactory;
        private readonly Quartz.ISchedulerFactory _schedulerFactory;
        private Quartz.IScheduler _scheduler;
        private readonly AsyncLock _scheduleCreateLock = new AsyncLock();

        public SchedulerProvider(Quartz.Spi.IJobFactory jobFactory)
        {
            _jobFactory = jobFactory;
            // The factory is built once per provider, and each factory gets a random GUID instance
            // name, so schedulers from separate providers have distinct names.
            _schedulerFactory = CreateFactory();
        }

        /// <summary>
        /// Double-checked: the unlocked check serves the common case, and the check is repeated
        /// under the async lock because another caller may have created the scheduler while this
        /// one waited.
        /// </summary>
        public async Task<Quartz.IScheduler> GetScheduler()
        {
            if (_scheduler != null && !_scheduler.IsShutdown)
                return _scheduler;

            using (await _scheduleCreateLock.LockAsync())
            {
                if (_scheduler != null && !_scheduler.IsShutdown)
                    return _scheduler;

                _scheduler = await ConfigureScheduler();
                return _scheduler;
            }
        }

        private static StdSchedulerFactory CreateFactory()
        {
            return new StdSchedulerFactory(new NameValueCollection
                {
                    { "quartz.scheduler.instanceName", Guid.NewGuid().ToString() }
                }
            );
        }

        private async Task<Quartz.IScheduler> ConfigureScheduler()
        {
            _logger.Info("Configuring scheduler");
            var scheduler = await _schedulerFactory.GetScheduler();
            // Without this, Quartz would construct job classes itself instead of through the
            // injected factory.
            scheduler.JobFactory = _jobFactory;
            _logger.Info("Successfully configured " + scheduler.SchedulerName);
            return scheduler;
        }
    }
}
