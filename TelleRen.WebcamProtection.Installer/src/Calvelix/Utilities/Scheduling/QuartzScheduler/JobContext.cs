/*
 * Pairs a job name with its IJobData; JobFactory uses the name as the Quartz job identity and
 * attaches the data.
 */
namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public class JobContext
    {
        private readonly string _name;
        private readonly IJobData _data;

        public JobContext(string name, IJobData data)
        {
            _name = name;
            _data = data;
        }
        
        public string Name => _name;
        
        public IJobData Data => _data;
    }
}
