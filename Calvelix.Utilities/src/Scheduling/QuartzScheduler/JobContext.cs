/*
 * Pairs the name a job is registered under with the data passed to it.
 */
namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class JobContext
    {
        public JobContext(string name, IJobData data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }
        public IJobData Data { get; }
    }
}
