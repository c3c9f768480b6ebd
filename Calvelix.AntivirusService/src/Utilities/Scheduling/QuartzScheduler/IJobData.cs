/*
 * Job payload contract; each job carries an integer Id.
 */
namespace Calvelix.Utilities.Scheduling.QuartzScheduler
{
    public interface IJobData
    {
        int Id { get; }
    }
}
