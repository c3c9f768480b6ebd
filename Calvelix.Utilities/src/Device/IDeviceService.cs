/*
 * Declares device queries (id and name, OS name, last start time, bitness) and a restart call.
 */
using System;

namespace Calvelix.Utilities.Device;

public interface IDeviceService
{
    (string deviceId, string deviceName) GetDeviceInfo();

    string GetOsName();

    DateTime GetLastStartTimeUtc();

    bool Is64Bit();

    void Restart();
}
