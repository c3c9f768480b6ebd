/*
 * Returns the stored device ID, or on first use takes the device ID provider's hash, saves it and
 * returns it, so later calls get the same value.
 */
using Calvelix.Utilities;
using Calvelix.Utilities.Device.DeviceId;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DeviceInfo;

namespace Calvelix.Service.Application.DeviceInfo;

public class DeviceInfoProvider : IDeviceInfoProvider
{
    private readonly AsyncLock _asyncLock = new();

    private readonly IDeviceInfoRepository _deviceInfoRepository;
    private readonly IDeviceIdProvider _deviceIdProvider;

    public DeviceInfoProvider(IDeviceInfoRepository deviceInfoRepository,
                              IDeviceIdProvider deviceIdProvider)
    {
        _deviceInfoRepository = deviceInfoRepository;
        _deviceIdProvider = deviceIdProvider;
    }

    public async Task<string?> GetCachedOrGenerateDeviceId()
    {
        // The lock covers read, generate and write, so two concurrent first calls on this instance
        // cannot each save a different ID.
        using var asyncLock = await _asyncLock.LockAsync();

        var deviceInfo = await _deviceInfoRepository.GetDeviceInfo();

        if (!string.IsNullOrEmpty(deviceInfo?.DeviceId))
        {
            return deviceInfo.DeviceId;
        }

        var newDeviceId = _deviceIdProvider.GetDeviceIdHash();

        await _deviceInfoRepository.UpdateDeviceId(newDeviceId);

        return newDeviceId;
    }
}
