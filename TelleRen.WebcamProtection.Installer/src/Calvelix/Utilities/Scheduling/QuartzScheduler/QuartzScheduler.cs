/*
 * Wraps a Quartz scheduler taken from a provider, building triggers with a trigger factory and job
 * details with a job factory. Each job is keyed by the runtime type name of its data plus its Id,
 * so adding a job for the same data first deletes the old one and then schedules the new one.
 * ResetJobs clears the scheduler and re-adds each cron-scheduled entry. Every method fetches the
 * scheduler from the provider on each call and never stores it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class QuartzScheduler : IScheduler
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly ISchedulerProvider _schedulerProvider;
        private readonly IJobFactory _jobFactory;
        private readonly ITriggerFactory _triggerFactory;

        public QuartzScheduler(ISchedulerProvider schedulerProvider, IJobFactory scheduleScanJobFactory, ITriggerFactory triggerFactory)
        {
            _schedulerProvider = schedulerProvider;
            _jobFactory = scheduleScanJobFactory;
            _triggerFactory = triggerFactory;
        }

        public async Task Start(TimeSpan delay)
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            Logger.Info($"Starting {scheduler.SchedulerName}");
            await scheduler.StartDelayed(delay);
        }

        public async Task Stop()
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            Logger.Info($"Stopping {scheduler.SchedulerName}");
            await scheduler.Shutdown();
        }

        public async Task AddOrUpdateJob<TJobData>(TJobData jobData, CronSchedule schedule) where TJobData : IJobData
        {
            Logger.Info($"Add scan for {jobData.Id} at {string.Join(",", schedule.Days)}, {schedule.Hour}:{schedule.Minute}");
            var trigger = _triggerFactory.CreateScheduledTrigger(schedule);
            await AddOrUpdateJob(jobData, trigger);
        }

        public async Task AddOrUpdateJob<TJobData>(TJobData jobData, TimeSpan delay) where TJobData : IJobData
        {
            // Minutes is only the minutes part of the delay, so a delay of 1 hour 30 minutes logs
            // 30.
            Logger.Info($"Add scan for {jobData.Id} with delay {delay.Minutes}");
            var trigger = _triggerFactory.CreateDelayedTrigger(delay);
            await AddOrUpdateJob(jobData, trigger);
        }

        public async Task RemoveJob(IJobData jobData)
        {
            Logger.Info($"Removing job {jobData.Id}");
            var result = await (await _schedulerProvider.GetScheduler()).DeleteJob(GetJobKey(jobData));

            // Quartz's DeleteJob returns false when no job has that key, so removing a job that
            // was never scheduled logs this error.
            if (!result)
            {
                Logger.Error($"Error while deleting job {jobData.Id}");
            }
        }

        public async Task ResetJobs<TJobData>(IEnumerable<(TJobData jobData, CronSchedule schedule)> scheduledScans) where TJobData : IJobData
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            Logger.Info($"Clearing all existing jobs for {scheduler.SchedulerName}");
            // Clear removes all jobs and triggers in this scheduler, not only jobs of type
            // TJobData.
            await scheduler.Clear();
            foreach (var (jobData, schedule) in scheduledScans)
            {
                await this.AddOrUpdateJob(jobData, schedule);
            }
        }

        private async Task AddOrUpdateJob<TJobData>(TJobData jobData, ITrigger trigger) where TJobData : IJobData
        {
            var scheduler = await _schedulerProvider.GetScheduler();
            // Deleting first turns scheduling into a replace, because ScheduleJob fails on a key
            // that already exists; the result is ignored since a missing job is fine here.
            await scheduler.DeleteJob(GetJobKey(jobData));
            var job = this.CreateJob(jobData);
            await scheduler.ScheduleJob(job, trigger);
        }

        private IJobDetail CreateJob<TJobData>(TJobData jobData) where TJobData : IJobData
        {
            var jobContext = new JobContext(GetJobKeyId(jobData), jobData);
            return _jobFactory.CreateJob<TJobData>(jobContext);
        }

        private static JobKey GetJobKey(IJobData jobData) => new JobKey(GetJobKeyId(jobData));

        /// <summary>
        /// A data object of class ScanData with Id 5 gives "ScanData-5", so two data types that
        /// share an Id still get different keys.
        /// </summary>
        private static string GetJobKeyId(IJobData jobData) => $"{jobData.GetType().Name}-{jobData.Id}";
    }
}
