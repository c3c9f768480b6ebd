/*
 * Declares device info, the last start time in UTC, a 64-bit check and a restart call.
 */
namespace Calvelix.Utilities.Device;

public interface IDeviceService
{
    (string model, string name) GetDeviceInfo();

    DateTime GetLastStartTimeUtc();

    bool Is64Bit();

    void Restart();
}
