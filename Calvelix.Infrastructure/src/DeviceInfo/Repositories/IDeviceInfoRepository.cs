/*
 * Contract for reading and saving the device identifier as a string.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.DeviceInfo.Repositories;

public interface IDeviceInfoRepository
{
    Task<string> GetDeviceId();
    Task SaveDeviceId(string deviceId);
}
