/*
 * Declares creation of scheduler instances through a factory.
 */
namespace Calvelix.Utilities.Scheduling;
public interface ISchedulerFactory
{
    IScheduler CreateScheduler();
}
