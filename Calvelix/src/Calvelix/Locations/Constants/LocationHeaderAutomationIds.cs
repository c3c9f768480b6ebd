namespace Calvelix.Locations.Constants;

/// <summary>
///     Contains automation IDs for the location headers.
/// </summary>
public static class LocationHeaderAutomationIds
{
    /// <summary>
    ///     Automation ID for the "Locations" header in the VPN tab.
    /// </summary>
    public const string LocationsHeaderId = "locations_header";

    /// <summary>
    ///     Automation ID for the "Static IP" header in the VPN tab.
    /// </summary>
    public const string StaticIpHeaderId = "static_ip_header";

    /// <summary>
    ///     Automation ID for the "MultiHop" header in the VPN tab.
    /// </summary>
    public const string MultiHopHeaderId = "multi_hop_header";

    /// <summary>
    ///     Automation ID for the "DedicatedIP" header in the VPN tab.
    /// </summary>
    public const string DedicatedIpHeaderId = "dedicated_ip_header";
}
