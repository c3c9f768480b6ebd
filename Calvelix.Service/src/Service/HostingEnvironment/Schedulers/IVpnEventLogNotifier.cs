/*
 * Sends one synchronous notification that the service has started.
 */
namespace Calvelix.Service.HostingEnvironment.Schedulers;

public interface IVpnEventLogNotifier
{
    void NotifyServiceStarted();
}
