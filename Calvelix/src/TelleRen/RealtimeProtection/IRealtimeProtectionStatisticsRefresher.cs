/*
 * Declares two parameterless async operations, Enable and Disable, each returning a Task.
 */
namespace TelleRen.RealtimeProtection;

public interface IRealtimeProtectionStatisticsRefresher
{
    Task Enable();

    Task Disable();
}
