/*
 * Returns the processor name from WMI and keeps the first successful result in the memory cache,
 * so later calls skip the query; on failure it returns a fixed placeholder.
 */
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Utilities.Windows.Wmi;
using Calvelix.Utilities.Windows.Wmi.Extensions;

namespace Calvelix.Infrastructure.System.Providers;

public class CpuInfoProvider : ICpuInfoProvider
{
    
    private const string Query = "SELECT Name FROM Win32_Processor";
    private const string UnknownCpu = "Unknown CPU";
    private const string CacheKey = "CpuModelKey";
    
    private readonly IWmiProvider _wmiProvider;
    private readonly IMemoryCache _memoryCache;

    public CpuInfoProvider(IWmiProvider wmiProvider, IMemoryCache memoryCache) 
    {
        _wmiProvider = wmiProvider;
        _memoryCache = memoryCache;
    }
    
    public string GetCpuModel()
    {
        if (_memoryCache.TryGetValue(CacheKey, out string cpuName))
        {
            return cpuName;
        }
        
        var wmiResult = _wmiProvider.QueryWmi(Query);
        if (wmiResult.IsFailed)
        {
            // The placeholder is never cached, so the next call runs the query again.
            return UnknownCpu;
        }
        
        // Only the first row with a string Name is used, so on a machine with several processors
        // the other rows are ignored.
        var dictionary = wmiResult.Value.FirstOrDefault(dictionary => dictionary.ContainsStringValue("Name"));
        if (dictionary == null)
        {
            return UnknownCpu;
        }
        
        var name = (string)dictionary["Name"];
        // No expiration options are passed here.
        _memoryCache.Set(CacheKey, name);
        
        return name;
    }
}
