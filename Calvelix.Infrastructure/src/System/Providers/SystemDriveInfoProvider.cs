/*
 * Finds the model name of the physical disk that holds the Windows system drive. It makes two WMI
 * association queries: the logical disk leads to its partition, and the partition leads to its
 * disk drive. A found model is cached for later calls. If either step fails or yields nothing,
 * "Unknown Model" is returned and not cached, so the next call retries the whole lookup.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Windows.Wmi;
using Calvelix.Utilities.Windows.Wmi.Extensions;

namespace Calvelix.Infrastructure.System.Providers
{
    public class SystemDriveInfoProvider : ISystemDriveInfoProvider
    {
        private const string UnknownModel = "Unknown Model";
        private const string SystemDriveCacheKey = "SystemDriveKey";
        private const string DefaultSystemDrive = "C:";

        private readonly IWmiProvider _wmiProvider;
        private readonly IMemoryCache _memoryCache;


        public SystemDriveInfoProvider(
            IWmiProvider wmiProvider,
            IMemoryCache memoryCache)
        {
            _wmiProvider = wmiProvider;
            _memoryCache = memoryCache;
        }


        public string GetSystemDriveModel()
        {
            if (_memoryCache.TryGetValue(SystemDriveCacheKey, out string model))
            {
                return model;
            }

            // The SystemDrive variable holds a drive letter with a colon, such as "C:". It falls
            // back to the default when it is unset or blank.
            string systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
            if (string.IsNullOrWhiteSpace(systemDrive))
            {
                systemDrive = DefaultSystemDrive;
            }

            // The partition's DeviceID feeds the second query, so the two lookups must run in this
            // order.
            var partitionDeviceId = GetPartitionDeviceId(systemDrive);
            if (partitionDeviceId == null)
            {
                return UnknownModel;
            }

            var systemDriveModel = GetSystemDriveModel(partitionDeviceId);
            if (systemDriveModel == null)
            {
                return UnknownModel;
            }

            _memoryCache.Set(SystemDriveCacheKey, systemDriveModel);
            return systemDriveModel;
        }


        private string GetPartitionDeviceId(string systemDrive)
        {
            // Doubled braces in the interpolated string produce literal braces, giving for example
            // {Win32_LogicalDisk.DeviceID='C:'}.
            string query = $"ASSOCIATORS OF {{Win32_LogicalDisk.DeviceID='{EscapeWqlValue(systemDrive)}'}} WHERE AssocClass=Win32_LogicalDiskToPartition";
            var result = _wmiProvider.QueryWmi(query);

            if (result.IsFailed)
            {
                return null;
            }

            // Takes the first row that ContainsStringValue accepts for DeviceID. This returns null
            // when no row matches or when the cast to string fails.
            return result.Value.FirstOrDefault(dictionary => dictionary.ContainsStringValue("DeviceID"))?["DeviceID"] as string;
        }

        private string GetSystemDriveModel(string partitionDeviceId)
        {
            // A partition DeviceID such as "Disk #0, Partition 1" is embedded in quotes, which is
            // why it is escaped.
            string query = $"ASSOCIATORS OF {{Win32_DiskPartition.DeviceID='{EscapeWqlValue(partitionDeviceId)}'}} WHERE AssocClass=Win32_DiskDriveToDiskPartition";
            var result = _wmiProvider.QueryWmi(query);

            if (result.IsFailed)
            {
                return null;
            }

            return result.Value.FirstOrDefault(dictionary => dictionary.ContainsStringValue("Model"))?["Model"] as string;
        }

        private static string EscapeWqlValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Backslashes are doubled before quotes are escaped, so the backslash added before a
            // quote is not doubled again. For example, a'b becomes a\'b, and a\b becomes a\\b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
