/*
 * Returns the machine's architecture string and name, read from the first WMI Win32_ComputerSystem
 * instance. When the query fails, it falls back to values from Environment.
 */
using System;
using System.Linq;
using System.Management;

namespace Calvelix.Utilities.Device
{
    public static class Device
    {
        public static (string architecture, string name) GetDeviceInfo()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                var computer = searcher.Get().OfType<ManagementObject>().First();
                return (computer["SystemType"].ToString(), computer["Name"].ToString());
            }
            catch (Exception exception) when (exception is ArgumentNullException ||
                                              exception is InvalidOperationException ||
                                              exception is ManagementException ||
                                              exception is System.Runtime.InteropServices.COMException ||
                                              exception is BadImageFormatException)
            {
                // First throws InvalidOperationException when there are no results, which ends up
                // here. The fallback architecture is only "x64" or "x32", not the WMI SystemType
                // text.
                return (Environment.Is64BitOperatingSystem ? "x64" : "x32", Environment.MachineName);
            }
        }
    }
}
