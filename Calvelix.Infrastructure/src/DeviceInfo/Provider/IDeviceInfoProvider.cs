/*
 * Contract for asynchronously obtaining the device identifier as a string.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.DeviceInfo.Provider;

public interface IDeviceInfoProvider
{
    Task<string> GetDeviceId();
}
