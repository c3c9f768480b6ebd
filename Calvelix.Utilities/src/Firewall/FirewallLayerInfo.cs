/*
 * Value-equal record naming a firewall engine or layer by GUID, name and description.
 */
namespace Calvelix.Utilities.Firewall;

public record FirewallLayerInfo(Guid Guid, string Name, string Description);
