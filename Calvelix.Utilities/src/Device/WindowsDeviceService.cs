/*
 * Supplies device facts on Windows and restarts the machine. Model and name come from a WMI query
 * through GetQueryResult, the OS name from a second query, and each falls back to fixed constants
 * when that helper returns null. Boot time is derived from the kernel tick count.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using static System.Environment;
using static System.Management.ManagementObjectCollection;
using static Calvelix.Utilities.Constants.DeviceConstants;

namespace Calvelix.Utilities.Device
{
    public partial class WindowsDeviceService : IDeviceService
    {
        #region Kernel

        /// <summary>
        /// Milliseconds since system start as a 64-bit count, so it does not wrap around after
        /// about 49.7 days as GetTickCount does.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern ulong GetTickCount64();

        #endregion

        public void Restart()
        {
            Process.Start(ShutDownApp, ShutDownArguments);
        }

        public (string deviceId, string deviceName) GetDeviceInfo()
        {
            var queryResult = GetQueryResult(SelectComputerProperties);

            if (queryResult is null)
            {
                return (Is64BitOperatingSystem ? Computer64BitName : Computer32BitName, MachineName);
            }

            return (queryResult[Model].ToString(), queryResult[Name].ToString());
        }
        public string GetOsName()
        {
            var queryResult = GetQueryResult(SelectOsProperties);

            return queryResult is null ? OsDefaultName : queryResult[Caption].ToString();
        }
        public DateTime GetLastStartTimeUtc()
        {
            // Boot time is now minus uptime: a count of 7,200,000 gives two hours before the
            // current UTC time.
            var uptime = TimeSpan.FromMilliseconds(GetTickCount64());

            return DateTime.UtcNow.Add(-uptime);
        }

        public bool Is64Bit() => Is64BitOperatingSystem;
    }
}
