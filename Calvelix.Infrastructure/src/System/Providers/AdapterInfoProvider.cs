/*
 * Lists the names of network adapters whose plug-and-play device ID starts with PCI or USB, by
 * querying WMI through the injected provider, and tags each enabled adapter as active.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.Windows.Wmi;
using Calvelix.Utilities.Windows.Wmi.Extensions;

namespace Calvelix.Infrastructure.System.Providers;

public class AdapterInfoProvider : IAdapterInfoProvider
{
    
    private const string Query =
        "SELECT Name, PNPDeviceID, NetEnabled FROM Win32_NetworkAdapter WHERE PNPDeviceID LIKE 'PCI\\\\%' OR PNPDeviceID LIKE 'USB\\\\%'";

    private readonly IWmiProvider _wmiProvider;
    
    public AdapterInfoProvider(IWmiProvider wmiProvider)
    {
        _wmiProvider = wmiProvider;
    }

    public List<string> GetPhysicalAdapterModels()
    {
        var wmiResult = _wmiProvider.QueryWmi(Query);

        // A failed query returns an empty list, which callers cannot tell apart from finding no
        // adapters.
        if (wmiResult.IsFailed)
        {
            return new List<string>();
        }
        
        // Rows without a string Name are skipped; when NetEnabled is true, "Eth0" becomes "Eth0
        // (active)", and when it is missing or false the name stays as it is.
        return wmiResult.Value
            .Where(dictionary => dictionary.ContainsStringValue("Name"))
            .Select(dictionary => dictionary.TryGetValue("NetEnabled", out var netEnabled) && netEnabled is true 
                ? $"{dictionary["Name"]} (active)" 
                : (string)dictionary["Name"])
            .ToList();
    }
    
    
}
