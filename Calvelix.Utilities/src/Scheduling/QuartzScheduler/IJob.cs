using System;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

/// <summary>
/// A Quartz job bound to its data type, so that a job can be registered and resolved by the data
/// it runs for. Jobs are created per firing and disposed by QuartzJobFactory afterwards.
/// </summary>
public interface IJob<TJobData> : Quartz.IJob, IDisposable
    where TJobData : IJobData
{
}
