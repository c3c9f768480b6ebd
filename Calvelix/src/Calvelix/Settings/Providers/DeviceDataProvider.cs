/*
 * Gives API code the device identifier by awaiting the device info provider and returning its
 * result unchanged, with no caching or fallback of its own.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using Calvelix.API.Providers;
using Calvelix.Infrastructure.DeviceInfo.Provider;

namespace Calvelix.Settings.Providers;

[UsedImplicitly]
public class DeviceDataProvider : IDeviceDataProvider
{
    private readonly IDeviceInfoProvider _deviceInfoProvider;

    public DeviceDataProvider(IDeviceInfoProvider deviceInfoProvider)
    {
        _deviceInfoProvider = deviceInfoProvider;
    }

    public async Task<string> GetDeviceId()
    {
        return await _deviceInfoProvider.GetDeviceId();
    }
}
