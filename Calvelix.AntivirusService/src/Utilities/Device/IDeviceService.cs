/*
 * Reads device facts and restarts the device. The facts are a string pair, the OS name, the last
 * start time in UTC, and a 64-bit flag.
 */
using System;

namespace Calvelix.Utilities.Device
{
    public interface IDeviceService
    {
        (string, string) GetDeviceInfo();

        string GetOsName();    

        DateTime GetLastStartTimeUtc();

        bool Is64Bit();

        void Restart();
    }
}
