using System.Threading.Tasks;
using Calvelix.Infrastructure.DeviceInfo.Repositories;
using Calvelix.Utilities;
using Calvelix.Utilities.Device.DeviceId;

namespace Calvelix.Infrastructure.DeviceInfo.Provider;

/// <summary>
/// Gives the stored device id; on first use it generates one from the device and stores it.
/// </summary>
public class DeviceInfoProvider : IDeviceInfoProvider
{
    private readonly AsyncLock _asyncLock = new AsyncLock();
    private readonly IDeviceInfoRepository _deviceInfoRepository;
    private readonly IDeviceIdProvider _deviceIdProvider;

    public DeviceInfoProvider(IDeviceInfoRepository deviceInfoRepository, IDeviceIdProvider deviceIdProvider)
    {
        _deviceInfoRepository = deviceInfoRepository;
        _deviceIdProvider = deviceIdProvider;
    }

    public async Task<string> GetDeviceId()
    {
        // The lock makes read, generate and save one step, so concurrent first calls share one
        // generated id instead of each saving its own.
        using var _ = await _asyncLock.LockAsync();

        var deviceId = await _deviceInfoRepository.GetDeviceId();
        // A null or empty stored id counts as missing and is replaced.
        if (!string.IsNullOrEmpty(deviceId))
        {
            return deviceId;
        }

        deviceId = _deviceIdProvider.GetDeviceIdHash();
        await _deviceInfoRepository.SaveDeviceId(deviceId);
        return deviceId;
    }
}
