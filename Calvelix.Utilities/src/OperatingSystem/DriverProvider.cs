/*
 * Looks up a kernel driver among the device services that ServiceController reports. For details,
 * it queries WMI's Win32_SystemDriver class under root/cimv2 by the service name and normalizes
 * the image path it returns. Both public methods first find the device by exact name and reject it
 * unless its service type carries the KernelDriver flag. GetDriverDetails fails with an empty
 * message when no such driver is found, while DriverExists reports that case as a successful
 * false.
 */
using System.Runtime.Versioning;
using System.ServiceProcess;
using FluentResults;
using Microsoft.Management.Infrastructure;
using Calvelix.Utilities.Cim;

namespace Calvelix.Utilities.OperatingSystem;

[SupportedOSPlatform("windows")]
public class DriverProvider : IDriverProvider
{
    public Result<DriverDetails> GetDriverDetails(string driverName)
    {
        var driverService = GetDriverByName(driverName);
        if (driverService is null || !IsDriver(driverService))
        {
            return Result.Fail(string.Empty);
        }

        return GetDriverDetails(driverService);
    }

    public Result<bool> DriverExists(string driverName)
    {
        var driverService = GetDriverByName(driverName);
        // The bool converts implicitly to a successful Result, so this never returns a failed
        // result.
        return driverService is not null && IsDriver(driverService);
    }

    private static Result<DriverDetails> GetDriverDetails(ServiceController driverService)
    {
        // Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        // not doubled again; a'b becomes a\'b inside the WQL string literal.
        var escapedName = driverService.ServiceName.Replace("\\", "\\\\").Replace("'", "\\'");
        var query = "SELECT * FROM Win32_SystemDriver WHERE Name = '" + escapedName + "'";

        return CimInstanceProvider
            .GetCimInstances(@"root/cimv2", query)
            .Map(x => x.Select(c => MapToDriverDetails(c, driverService)).First());
    }

    private static DriverDetails MapToDriverDetails(CimInstance cimInstance, ServiceController driverService)
    {
        var path = cimInstance.CimInstanceProperties["PathName"]?.Value.ToString();
        var state = cimInstance.CimInstanceProperties["State"]?.Value.ToString();

        var fixedPath = FixDriverServicePath(path);
        return new DriverDetails(driverService.ServiceName, fixedPath, state);
    }

    private static string FixDriverServicePath(string currentPath)
    {
        var systemFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

        if (currentPath.StartsWith("\\SystemRoot\\System32\\", StringComparison.InvariantCultureIgnoreCase))
        {
            // 21 is the length of \SystemRoot\System32\, so \SystemRoot\System32\drivers\x.sys
            // becomes drivers\x.sys joined to the local system folder.
            return Path.Combine(systemFolderPath, currentPath[21..]);
        }

        if (currentPath.StartsWith("System32\\", StringComparison.InvariantCultureIgnoreCase))
        {
            // 9 is the length of System32\, so a relative System32\drivers\x.sys is rebased the
            // same way.
            return Path.Combine(systemFolderPath, currentPath[9..]);
        }

        if (currentPath.StartsWith("\\??\\", StringComparison.Ordinal))
        {
            // Removes the \??\ prefix, so \??\C:\x.sys becomes C:\x.sys.
            return currentPath.Replace("\\??\\", string.Empty);
        }

        return currentPath;
    }

    private static bool IsDriver(ServiceController driverService)
    {
        return driverService.ServiceType.HasFlag(ServiceType.KernelDriver);
    }

    private static ServiceController? GetDriverByName(string driverName)
    {
        return ServiceController
            .GetDevices()
            .FirstOrDefault(d => Equals(driverName, d.ServiceName));
    }
}
