/*
 * Starts and stops a recurring event schedule.
 */
namespace Calvelix.AntivirusService.Schedule
{
    public interface IEventScheduler
    {
        void Start();

        void Stop();
    }
}
