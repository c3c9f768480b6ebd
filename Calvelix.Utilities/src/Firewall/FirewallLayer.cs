/*
 * Catalog of firewall layer identities, each a GUID with a display name and description. Every
 * getter builds a new FirewallLayerInfo on each access, so callers get value-equal records rather
 * than one shared instance. The five layers are told apart by their GUIDs, which are all distinct.
 */
namespace Calvelix.Utilities.Firewall;

public static class FirewallLayer
{
    public static FirewallLayerInfo LocalNetworkVisibility => new(
        new Guid("{DADECAD3-4AF2-4A44-85A7-A5B2A11A1E79}"),
        "Calvelix local network",
        "Local network visibility"
    );
    
    public static FirewallLayerInfo MaliciousLocalNetworkVisibility => new(
        new Guid("{527CFCC6-E3CB-48E6-98A5-FAC3CB021B47}"),
        "Malicious local network",
        "Possibly malicious Local network visibility"
    );
    
    public static FirewallLayerInfo DnsLeakProtectionLayer => new(
        new Guid("{8277F368-9E81-44A2-B8BD-935299C84D79}"),
        "Calvelix DNS Leak protection",
        "Provides DNS security"
    );
    
    public static FirewallLayerInfo InterfaceLeakProtectionLayer => new(
        new Guid("{C9D3F32D-503C-42AD-8535-37B45B7CB81E}"),
        "Calvelix interface leak protection",
        "Provides interface security"
    );

    public static FirewallLayerInfo KillSwitchLayer => new(
        new Guid("{9760CD3D-9337-4576-80A5-847D0E022BA7}"),
        "Calvelix Kill Switch",
        "Network block"
    );
}
