/*
 * Stores one IJobData object under a single fixed key when a Quartz job is built, and reads it
 * back from the running job's merged data map.
 */
using Quartz;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public static class JobBuilderExtensions
    {
        private const string JobDataMapKey = "JobExecutionContext:JobData";
        
        public static JobBuilder SetJobData(this JobBuilder builder, IJobData jobData)
        {
            var dataMap = new JobDataMap();
            dataMap.Add(JobDataMapKey, jobData);
            // Replaces the builder's whole data map, so any earlier entries are lost.
            builder.SetJobData(dataMap);

            return builder;
        }

        public static bool TryGetJobData<T>(this IJobExecutionContext jobExecutionContext, out T jobData) where T : class, IJobData
        {
            var mapValue = jobExecutionContext.MergedJobDataMap.Get(JobDataMapKey);
            // A value of another type gives null here, and the method returns false.
            jobData = mapValue as T;

            return jobData != null;
        }
    }
}
