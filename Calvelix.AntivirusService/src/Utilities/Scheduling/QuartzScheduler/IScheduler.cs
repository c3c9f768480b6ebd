/*
 * Manages Quartz-backed jobs described by IJobData. Callers can start the scheduler after a delay,
 * stop it, and add or update a job on either a delay or a cron schedule. They can also remove one
 * job or reset all jobs from a collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public interface IScheduler
    {
        Task Start(System.TimeSpan delay);

        Task Stop();

        Task AddOrUpdateJob<TJobData>(TJobData jobData, System.TimeSpan delay) where TJobData : IJobData;
        
        Task AddOrUpdateJob<TJobData>(TJobData jobData, CronSchedule schedule) where TJobData : IJobData;

        /// <summary>
        /// Takes the non-generic IJobData, so a job of any data type can be removed.
        /// </summary>
        Task RemoveJob(IJobData jobData);

        /// <summary>
        /// Removes all jobs and initializes scheduled ones from given collection.
        /// </summary>
        Task ResetJobs<TJobData>(IEnumerable<(TJobData jobData, CronSchedule schedule)> scheduledScans) where TJobData : IJobData;
    }
}
