/*
 * Declares one call that returns a device identifier hash as a string.
 */
namespace Calvelix.Utilities.Device.DeviceId;

public interface IDeviceIdProvider
{
    string GetDeviceIdHash();
}
