/*
 * Immutable record holding the adapter path, driver name and whitelisted application paths used
 * together for split tunnelling.
 */
namespace Calvelix.Service.Application.Options;

public record SplitTunnelOptions
{
    public SplitTunnelOptions(string adapterPath, string driverName, string[] whiteListedAppPaths)
    {
        AdapterPath = adapterPath;
        DriverName = driverName;
        WhiteListedAppPaths = whiteListedAppPaths;
    }

    public string AdapterPath { get; }

    public string DriverName { get; }

    /// <summary>
    /// Record equality compares this array by reference, not by its contents.
    /// </summary>
    public string[] WhiteListedAppPaths { get; }
}
