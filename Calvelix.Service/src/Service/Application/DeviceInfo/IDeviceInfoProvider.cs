namespace Calvelix.Service.Application.DeviceInfo;

/// <summary>
/// The device identifier that the API calls and the device-id query use.
/// </summary>
public interface IDeviceInfoProvider
{
    /// <summary>
    /// The stored identifier, or a newly generated one that is stored first.
    /// </summary>
    Task<string?> GetCachedOrGenerateDeviceId();
}
