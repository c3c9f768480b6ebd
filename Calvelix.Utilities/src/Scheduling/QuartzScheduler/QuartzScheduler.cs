/*
 * Schedules and removes jobs on a Quartz scheduler obtained on demand. Job data is wrapped into
 * named job details, and the trigger kind depends on the overload used. Every public call first
 * asks the scheduler provider for the current scheduler; with SchedulerProvider, a scheduler shut
 * down by Stop is replaced on next use. Jobs are identified by data type name plus data Id. Adding
 * a job deletes any job with that key before scheduling the new one, so each AddOrUpdateJob
 * overload either adds a job or replaces it.
 */
using System.Threading.Tasks;
using Quartz;
using NLog;
using System;
using System.Threading;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class QuartzScheduler : IScheduler
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly ISchedulerProvider _schedulerProvider;
        private readonly IJobFactory _scheduleScanJobFactory;
        private readonly ITriggerFactory _triggerFactory;

        public QuartzScheduler(ISchedulerProvider schedulerProvider, IJobFactory scheduleScanJobFactory, ITriggerFactory triggerFactory)
        {
            _schedulerProvider = schedulerProvider;
            _scheduleScanJobFactory = scheduleScanJobFactory;
            _triggerFactory = triggerFactory;
        }

        public async Task Start()
        {
            await Start(TimeSpan.Zero);
        }

        /// <summary>
        /// Asks Quartz to start after the given delay without waiting for that delay here; the
        /// parameterless overload starts at once.
        /// </summary>
        public async Task Start(TimeSpan delay)
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            _logger.Info($"Starting scheduler {scheduler.SchedulerName} in {delay.TotalMinutes} minutes");
            await scheduler.StartDelayed(delay, CancellationToken.None);
        }

        /// <summary>
        /// Shuts down without waiting for running jobs to finish.
        /// </summary>
        public async Task Stop()
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            _logger.Info("Stopping scheduler " + scheduler.SchedulerName);
            await scheduler.Shutdown(CancellationToken.None);
        }

        public async Task<bool> GetIsSchedulerStarted()
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            return scheduler.IsStarted;
        }

        /// <summary>
        /// The trigger fires once, as soon as the job is scheduled.
        /// </summary>
        public async Task AddOrUpdateJob<TJobData>(TJobData jobData) where TJobData : IJobData
        {
            _logger.Info($"Creating job {jobData.Id} ({jobData.GetType().Name}) with and starting it immediatelly");
            var trigger = _triggerFactory.CreateImmediateTrigger();
            await AddOrUpdateJob(jobData, trigger);
        }

        /// <summary>
        /// Recurring cron trigger built from the schedule; fire times missed while the scheduler
        /// could not run are skipped, not run late.
        /// </summary>
        public async Task AddOrUpdateJob<TJobData>(TJobData jobData, CronSchedule schedule) where TJobData : IJobData
        {
            _logger.Info(
                $"Creating job {jobData.Id} ({jobData.GetType().Name}) with schedule {string.Join(",", schedule.Days)} {schedule.Hour}:{schedule.Minute}");
            var trigger = _triggerFactory.CreateScheduledTrigger(schedule);
            await AddOrUpdateJob(jobData, trigger);
        }

        public async Task AddOrUpdateJob<TJobData>(TJobData jobData, TimeSpan delay) where TJobData : IJobData
        {
            _logger.Info($"Creating job {jobData.Id} ({jobData.GetType().Name}) with {delay.Minutes} min delay");
            var trigger = _triggerFactory.CreateDelayedTrigger(delay);
            await AddOrUpdateJob(jobData, trigger);
        }

        /// <summary>
        /// Fires once at startAt, which carries its own offset. The delayed overload, by contrast,
        /// counts from the current time.
        /// </summary>
        public async Task AddOrUpdateJob<TJobData>(TJobData jobData, DateTimeOffset startAt) where TJobData : IJobData
        {
            _logger.Info($"Creating job {jobData.Id} ({jobData.GetType().Name}) to start at {startAt}");
            var trigger = _triggerFactory.CreateTriggerAt(startAt);
            await AddOrUpdateJob(jobData, trigger);
        }

        /// <summary>
        /// DeleteJob returns false when no job has this key; that case is logged as an error, not
        /// thrown.
        /// </summary>
        public async Task RemoveJob(IJobData jobData)
        {
            _logger.Info($"Removing job with id {jobData.Id} ({jobData.GetType().Name})");
            var scheduler = await _schedulerProvider.GetScheduler();
            var result = await scheduler.DeleteJob(GetJobKey(jobData));

            if (!result)
                _logger.Error($"Failed to remove scheduled job with id {jobData.Id} ({jobData.GetType().Name})");
        }

        private IJobDetail CreateJobForSchedule<TJobData>(TJobData jobData) where TJobData : IJobData
        {
            var context = new JobContext(GetJobName(jobData), jobData);
            return _scheduleScanJobFactory.CreateJob<TJobData>(context);
        }

        /// <summary>
        /// The delete result is ignored, so a first add and a replacement take the same path. The
        /// old job and its triggers are removed before the new detail is scheduled under the same
        /// key, which Quartz would otherwise reject as a duplicate.
        /// </summary>
        private async Task AddOrUpdateJob<TJobData>(TJobData jobData, ITrigger trigger) where TJobData : IJobData
        {
            Quartz.IScheduler scheduler = await _schedulerProvider.GetScheduler();
            await scheduler.DeleteJob(GetJobKey(jobData));
            var job = CreateJobForSchedule(jobData);
            await scheduler.ScheduleJob(job, trigger);
        }

        private static JobKey GetJobKey(IJobData jobData)
        {
            return new JobKey(GetJobName(jobData));
        }

        /// <summary>
        /// For example, data of type ScanJobData with Id 7 gives "ScanJobData_7". The same Id under
        /// another data type is a separate job. The key uses Quartz's default group.
        /// </summary>
        private static string GetJobName(IJobData jobData)
        {
            return $"{jobData.GetType().Name}_{jobData.Id}";
        }
    }
}
