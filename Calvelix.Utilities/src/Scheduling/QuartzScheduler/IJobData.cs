/*
 * Declares job data that carries an integer identifier.
 */
namespace Calvelix.Utilities.Scheduling.QuartzScheduler;

public interface IJobData
{
    int Id { get; }
}
