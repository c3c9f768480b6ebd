/*
 * Wraps a Quartz scheduler that can be started at once or after a delay. Jobs described by
 * IJobData are added or replaced to run immediately, at a set time, after a delay or on a cron
 * schedule.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

public interface IScheduler
{
    public Task Start();

    public Task Start(TimeSpan delay);

    public Task Stop();

    public Task<bool> GetIsSchedulerStarted();

    public Task AddOrUpdateJob<TJobData>(TJobData jobData)
        where TJobData : IJobData;

    public Task AddOrUpdateJob<TJobData>(TJobData jobData, DateTimeOffset startAt)
        where TJobData : IJobData;

    public Task AddOrUpdateJob<TJobData>(TJobData jobData, TimeSpan delay)
        where TJobData : IJobData;

    public Task AddOrUpdateJob<TJobData>(TJobData jobData, CronSchedule schedule)
        where TJobData : IJobData;

    public Task RemoveJob(IJobData jobData);
}
