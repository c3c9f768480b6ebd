/*
 * Hashes a machine identifier. On Windows it is built from the Windows device ID, and the string
 * is then passed to the shared hash provider before being returned.
 */
using System;
using DeviceId;
using DeviceIdAlias = DeviceId;

namespace Calvelix.Utilities.Device.DeviceId
{
    public class DeviceIdProvider : IDeviceIdProvider
    {
        public string GetDeviceIdHash()
        {
            string deviceId = BuildDeviceId();

            return Security.HashProvider.GetHash(deviceId);
        }

        private static string BuildDeviceId()
        {
            string deviceId = new DeviceIdAlias.DeviceIdBuilder()
                .OnWindows(windows => windows.AddWindowsDeviceId())
                .ToString();

            if (!string.IsNullOrWhiteSpace(deviceId))
            {
                return deviceId;
            }

            // This is the fallback when the builder yields empty or whitespace text. A new GUID is
            // made each time, so in that case the hash differs on every call.
            return Guid.NewGuid().ToString();
        }
    }
}
