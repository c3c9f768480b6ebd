using System.Threading.Tasks;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.DeviceInfo.Repositories;

/// <summary>
/// Keeps the app's device id in the user settings.
/// </summary>
public class DeviceInfoRepository : IDeviceInfoRepository
{
    private readonly SettingsStorage _settingsStorage;

    public DeviceInfoRepository(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public Task<string> GetDeviceId() => _settingsStorage.GetDeviceId();

    public Task SaveDeviceId(string deviceId) => _settingsStorage.SaveDeviceId(deviceId);
}
