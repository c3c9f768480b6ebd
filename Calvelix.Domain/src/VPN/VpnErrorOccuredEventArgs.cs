/*
 * Read-only payload describing a VPN error: its numeric code and message, plus the state, protocol
 * and optional location at the time.
 */
using Calvelix.Domain.Locations;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.VPN;

public sealed class VpnErrorOccuredEventArgs : EventArgs
{
    public VpnErrorOccuredEventArgs(int errorCode, string errorMessage, VpnState vpnState, VpnProtocol protocol,
        Option<Location> location)
    {
        ErrorCode = errorCode;
        ErrorMessage = errorMessage;
        VpnState = vpnState;
        VpnProtocol = protocol;
        // May be None when no location applies to the error.
        Location = location;
    }

    public int ErrorCode { get; }
    public string ErrorMessage { get; }
    public VpnState VpnState { get; }
    public VpnProtocol VpnProtocol { get; }
    public Option<Location> Location { get; }
}
