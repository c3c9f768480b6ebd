/*
 * Decides whether the WireGuard connection counts as down by combining a reported network
 * availability with the adapter state, but only while the machine is active.
 */
using Calvelix.Service.Common.PowerProfile.Observers;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Utilities.Network;
using Calvelix.Service.HostingEnvironment.Observers;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Detectors;

public class WireGuardUnexpectedDisconnectDetector : IUnexpectedDisconnectDetector
{
    private readonly IMachineStateObserver _machineState;
    private readonly INetworkAdapterProvider _networkAdapterProvider;

    public WireGuardUnexpectedDisconnectDetector(IMachineStateObserver machineState,
        INetworkAdapterProvider networkAdapterProvider)
    {
        _machineState = machineState;
        _networkAdapterProvider = networkAdapterProvider;
    }

    public bool IsConnectionDown(NetworkAvailability networkAvailability)
    {
        // Unavailable is enough on its own; Available or Unknown falls back to the adapter check,
        // and an inactive machine never reports a drop.
        return _machineState.IsActive && (networkAvailability == NetworkAvailability.Unavailable || IsWireguardAdapterDown());
    }

    private bool IsWireguardAdapterDown()
    {
        return !_networkAdapterProvider.IsCalvelixWireguardAdapterUp();
    }
}
