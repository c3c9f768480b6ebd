/*
 * Checks whether a service with the given name is running.
 */
namespace Calvelix.AntivirusService.System
{
    public interface IServiceController
    {
        bool IsServiceRunning(string serviceName);
    }
}
