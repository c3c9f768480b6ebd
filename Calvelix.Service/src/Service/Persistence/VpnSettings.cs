/*
 * Snapshot of VPN connection preferences returned by the settings repository, covering the
 * protocol choice, auto-connect, trusted networks and the WireGuard key pair.
 */
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Service.Persistence;

public class VpnSettings
{
    public int LastUsedVpnProtocol { get; set; }

    public bool IsAutoConnectEnabled { get; set; }

    public VpnProtocol VpnProtocolType { get; set; }

    public List<string> TrustedNetworks { get; set; } = null!;

    public bool IsCleanWebEnabled { get; set; }

    public OptimalLocationType OptimalLocationType { get; set; }

    public bool IsTransferredDataEnabled { get; set; }

    public List<ManualLocation> RecentManualLocations { get; set; } = null!;

    /// <summary>
    /// The type is nullable, so the key pair may be absent until one is saved.
    /// </summary>
    public KeyPair? WireguardKeyPair { get; set; }

    public DateTime? PauseVpnEnd { get; set; }
}
