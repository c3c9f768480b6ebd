/*
 * A user-added location built on the base Location: its code, country and region are all "custom",
 * it has no IPs or tags, its load is -1 and it carries only a WireGuard public key.
 */
namespace Calvelix.Domain.Locations;

public class CustomLocation : Location
{
    private const string CustomLocationLabel = "custom";

    public CustomLocation(Guid id, string name, string connectionName, string publicKey)
        : base(
            id, name, connectionName, [], CustomLocationLabel,
            CustomLocationLabel, CustomLocationLabel, -1,
            true, [], LocationType.Custom, isStatic: false, wireguardPublicKey: publicKey, exitLocationId: Guid.Empty)
    {
    }
}
