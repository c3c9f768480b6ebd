/*
 * Reads the installed physical RAM size from WMI and converts it to megabytes. A result is kept in
 * the memory cache only if it is above zero. A failed query or a zero total is returned without
 * caching, so the next call queries WMI again.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Windows.Wmi;

namespace Calvelix.Infrastructure.System.Providers
{
    public class RamInfoProvider : IRamInfoProvider
    {
        private const string RamCacheKey = "RamKey";

        private readonly IWmiProvider _wmiProvider;
        private readonly IMemoryCache _memoryCache;


        public RamInfoProvider(
            IWmiProvider wmiProvider,
            IMemoryCache memoryCache)
        {
            _wmiProvider = wmiProvider;
            _memoryCache = memoryCache;
        }


        public long GetTotalPhysicalRamMegabytes()
        {
            // A cache hit returns the stored total without running the WMI query.
            if (_memoryCache.TryGetValue(RamCacheKey, out long ram))
            {
                return ram;
            }

            var result = _wmiProvider.QueryWmi("SELECT Capacity FROM Win32_PhysicalMemory");
            if (result.IsFailed)
            {
                // Failure yields 0, which callers cannot tell apart from a real zero total.
                return 0;
            }

            // Rows without a Capacity key are skipped. For example, two modules of 8589934592
            // bytes each sum to 17179869184 bytes.
            long totalBytes = result.Value
                .Where(dictionary => dictionary.ContainsKey("Capacity"))
                .Select(dictionary => Convert.ToInt64(dictionary["Capacity"], CultureInfo.InvariantCulture))
                .Sum();

            long bytesInMegabyte = 1048576;
            // Integer division truncates, so 17179869184 / 1048576 = 16384 and any remainder below
            // 1 MB is dropped.
            long totalPhysicalMegabytes = totalBytes / bytesInMegabyte;

            if (totalPhysicalMegabytes > 0)
            {
                _memoryCache.Set(RamCacheKey, totalPhysicalMegabytes);
            }

            return totalPhysicalMegabytes;
        }
    }
}
