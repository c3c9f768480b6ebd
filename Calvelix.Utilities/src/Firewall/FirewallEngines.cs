/*
 * Supplies fixed identities for two firewall engines; each access builds a new record, but records
 * with equal values compare equal.
 */
namespace Calvelix.Utilities.Firewall;

public static class FirewallEngines
{
    public static FirewallLayerInfo DynamicFirewallEngine => new(
        new Guid("{1BCB1AD2-AFBC-4DBC-BBC7-9BC36BA30A14}"),
        "Calvelix firewall",
        "Network security speciality"
    );
    
    public static FirewallLayerInfo StaticFirewallEngine => new(
        new Guid("{153574b3-3fcb-4ec1-8dff-c5b685308b21}"),
        "Calvelix static firewall",
        "Network security speciality"
    );
}
