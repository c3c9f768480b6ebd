/*
 * Contract for asynchronously supplying a device identifier string to API code.
 */
namespace Calvelix.API.Providers;

public interface IDeviceDataProvider
{
    Task<string> GetDeviceId();
}
