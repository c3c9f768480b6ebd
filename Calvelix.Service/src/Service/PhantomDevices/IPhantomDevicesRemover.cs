/*
 * Removes WireGuard phantom devices in one asynchronous call without cancellation.
 */
namespace Calvelix.Service.PhantomDevices;

public interface IPhantomDevicesRemover
{
    Task RemoveWireguardPhantomDevices();
}
