namespace Calvelix.Domain.Settings.Interfaces;

/// <summary>
/// Supplies the device id asynchronously.
/// </summary>
public interface IDeviceInformation
{
    /// <summary>
    /// Get device id.
    /// </summary>
    /// <returns>Device id.</returns>
    Task<string> GetDeviceId();
}
