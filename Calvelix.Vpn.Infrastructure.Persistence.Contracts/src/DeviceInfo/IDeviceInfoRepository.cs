/*
 * Reads the stored device info; only the device id can be updated.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.DeviceInfo;

public interface IDeviceInfoRepository
{
    Task<DeviceInfo> GetDeviceInfo();
    Task UpdateDeviceId(string deviceId);
}
