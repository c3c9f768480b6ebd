/*
 * Contract for announcing that the service has started; implementations decide how.
 */
namespace Calvelix.AntivirusService.HostingEnvironment.Notifiers;

public interface IEventLogNotifier
{
    void NotifyServiceStarted();
}
