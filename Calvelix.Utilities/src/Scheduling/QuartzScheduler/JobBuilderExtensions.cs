/*
 * Passes job data through Quartz by storing it under one fixed key in the job's data map and
 * reading it back when the job runs.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public static class JobBuilderExtensions
    {
        private const string JobDataKey = "jobData";

        public static JobBuilder SetJobData(this JobBuilder builder, IJobData jobData)
        {
            var dataMap = new JobDataMap {{JobDataKey, jobData}};
            builder.SetJobData(dataMap);
            return builder;
        }

        /// <summary>
        /// Reads from the merged map (job data plus trigger data) and returns false when the entry
        /// is absent or is not of type T.
        /// </summary>
        public static bool TryGetJobData<T>(this IJobExecutionContext jobExecutionContext, out T jobData)
            where T : class, IJobData
        {
            var dataObject = jobExecutionContext.MergedJobDataMap.Get(JobDataKey);
            jobData = dataObject as T;
            return jobData != null;
        }
    }
}
