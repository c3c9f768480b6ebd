/*
 * Chooses which WireGuard recovery, if any, to run after a connection problem. It checks in order
 * whether the connection is down, whether the adapter is up, whether keys need validating and
 * whether anycast is valid. A flag carried between calls makes a new-server attempt be followed by
 * a key check on the next call.
 */
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.Features.VpnConnection.Wireguard.Detectors;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Network;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public class WireGuardRecoverySource : IWireGuardRecoverySource
{
    private readonly IWireguardAnycast _wireguardAnycast;
    private readonly INetworkAdapterProvider _networkAdapterProvider;
    private readonly IWireguardKeys _wireguardKeys;
    private readonly IUnexpectedDisconnectDetector _unexpectedDisconnectDetector;
    private readonly IProtocolRecovery _missingAdapterWireguardRecovery;
    private readonly IProtocolRecovery _keysRefreshWireGuardRecovery;
    private readonly IProtocolRecovery _newServerWireGuardRecovery;
    /// <summary>
    /// Set after returning the new-server recovery. Cleared after any key validation and by Reset.
    /// </summary>
    private bool _shouldValidateKey;

    public WireGuardRecoverySource(
        IWireguardAnycast wireguardAnycast,
        INetworkAdapterProvider networkAdapterProvider,
        IWireguardKeys wireguardKeys,
        IUnexpectedDisconnectDetector unexpectedDisconnectDetector,
        IProtocolRecovery missingAdapterWireguardRecovery,
        IProtocolRecovery keysRefreshWireGuardRecovery,
        IProtocolRecovery newServerWireGuardRecovery)
    {
        _wireguardAnycast = wireguardAnycast;
        _networkAdapterProvider = networkAdapterProvider;
        _missingAdapterWireguardRecovery = missingAdapterWireguardRecovery;
        _keysRefreshWireGuardRecovery = keysRefreshWireGuardRecovery;
        _newServerWireGuardRecovery = newServerWireGuardRecovery;
        _wireguardKeys = wireguardKeys;
        _unexpectedDisconnectDetector = unexpectedDisconnectDetector;
    }

    public async Task<IProtocolRecovery?> GetNextRecoveryStrategy(Location location, NetworkAvailability networkAvailability, CancellationToken token = default)
    {
        // If there is still connection to the server, then skip
        if (!_unexpectedDisconnectDetector.IsConnectionDown(networkAvailability))
        {
            return null;
        }

        if (IsWireguardAdapterDown())
        {
            return _missingAdapterWireguardRecovery;
        }

        // Key rotation condition
        if (_shouldValidateKey || location.IsStatic || location.Type == LocationType.DedicatedIp)
        {
            var keyIsValid = await _wireguardKeys.ValidateKeys(token);
            _shouldValidateKey = false;
            return keyIsValid ? null : _keysRefreshWireGuardRecovery;
        }

        // Reconnect usually warranties anycast validity
        if (_wireguardAnycast.IsAnycastValid)
        {
            _shouldValidateKey = true;
            return _newServerWireGuardRecovery;
        }

        return null;
    }

    /// <summary>
    /// Clears a pending key check, so the next call skips forced validation unless the location is
    /// static or dedicated IP.
    /// </summary>
    public void Reset()
        => _shouldValidateKey = false;

    private bool IsWireguardAdapterDown()
        => !_networkAdapterProvider.IsCalvelixWireguardAdapterUp();
}
