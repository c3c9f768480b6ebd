/*
 * Creates one Quartz scheduler on the first request, caches it, and hands out the same instance
 * until it is shut down; the next request after that builds a new one. The factory is built once
 * per provider, and the injected job factory is set on each scheduler it returns.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using NLog;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class SchedulerProvider : ISchedulerProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IJobFactory _jobFactory;

        private readonly AsyncLock _lock = new AsyncLock();

        private readonly ISchedulerFactory _schedulerFactory;

        private IScheduler _scheduler;

        public SchedulerProvider(IJobFactory jobFactory)
        {
            _jobFactory = jobFactory;

            _schedulerFactory = CreateSchedulerFactory();
        }

        public async Task<IScheduler> GetScheduler()
        {
            // This first test skips the lock. The same test repeats after LockAsync, because
            // another caller may have stored a scheduler while this one waited.
            if (_scheduler != null && !_scheduler.IsShutdown) return _scheduler;

            using (await _lock.LockAsync())
            {
                if (_scheduler != null && !_scheduler.IsShutdown) return _scheduler;

                _scheduler = await StartScheduler();

                return _scheduler;
            }
        }

        private static StdSchedulerFactory CreateSchedulerFactory()
        {
            // Quartz keys schedulers by instance name, so a fresh GUID keeps this factory's
            // scheduler apart from others in the process.
            var properties = new NameValueCollection
            {
                ["quartz.scheduler.instanceName"] = Guid.NewGuid().ToString()
            };

            return new StdSchedulerFactory(properties);
        }

        private async Task<IScheduler> StartScheduler()
        {
            _logger.Info("Starting scheduler");

            var scheduler = await _schedulerFactory.GetScheduler();
            scheduler.JobFactory = _jobFactory;

            return scheduler;
        }
    }
}
