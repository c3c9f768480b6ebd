/*
 * Finds a kernel driver by its exact service name among the device services, reads its image path
 * from WMI Win32_SystemDriver and turns that into a file system path. A missing service, a service
 * without the KernelDriver flag, or any WMI failure gives null instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;

namespace Calvelix.Utilities.OperatingSystem
{
    public class DriverProvider : IDriverProvider
    {
        public DriverDetails GetDriverDetails(string driverName)
        {
            // The static object.Equals compares the two strings ordinally, so the name must match
            // case exactly.
            var service = ServiceController.GetDevices().FirstOrDefault(device => Equals(driverName, device.ServiceName));

            if (service == null) return null;

            return !IsDriver(service) ? null : GetDriverPath(service);
        }

        private static DriverDetails GetDriverPath(ServiceController service)
        {
            using (var managementObject = new ManagementObject($"Win32_SystemDriver.Name='{service.ServiceName}'"))
            {
                try
                {
                    // Get loads the object's properties. An unknown driver name throws here, and a
                    // null PathName throws on the next line; the catch turns either into null.
                    managementObject.Get();

                    var pathName = BuildPath(managementObject[@"PathName"].ToString());

                    return new DriverDetails(service.ServiceName, pathName);
                }
                catch
                {
                    return null;
                }
            }
        }

        private static string BuildPath(string pathName)
        {
            var localPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

            if (pathName.StartsWith("System32", StringComparison.OrdinalIgnoreCase))
            {
                // For example, "System32\drivers\x.sys" leaves "\drivers\x.sys". TrimStart removes
                // the leading backslash, because Path.Combine with a rooted second part would drop
                // the System folder.
                return Path.Combine(localPath, pathName.Substring("System32".Length).TrimStart('\\'));
            }

            if (pathName.StartsWith(@"\SystemRoot\system32\", StringComparison.OrdinalIgnoreCase))
            {
                return Path.Combine(localPath, pathName.Substring(@"\SystemRoot\system32\".Length));
            }

            // For example, \??\C:\drivers\x.sys becomes C:\drivers\x.sys.
            if (pathName.StartsWith(@"\??\"))
            {
                return pathName.Replace(@"\??\", string.Empty);
            }

            return pathName;
        }

        private static bool IsDriver(ServiceController service)
        {
            return service.ServiceType.HasFlag(ServiceType.KernelDriver);
        }
    }
}
