using Calvelix.ServiceContracts.VPN.Errors;

namespace Calvelix.Service.Features.VpnConnection.Models;

/// <summary>
/// Error codes that the connection flow sets on its errors and compares them with.
/// </summary>
public static class VpnConnectionErrorCode
{
    public const int NetworkUnavailable = VpnErrors.General.NetworkUnavailable;

    /// <summary>
    /// The code that OpenVpnErrorMapper gives OpenVPN's AUTH_FAILED.
    /// </summary>
    public const int RejectedServiceCredentials = 2001;

    /// <summary>
    /// The user cancelled the attempt; the protocol iteration stops on it.
    /// </summary>
    public const int VpnConnectionCancelled = 1005;

    /// <summary>
    /// The WireGuard keys were refused as expired; WireGuardSelfHealDecorator renews them.
    /// </summary>
    public const int WireguardKeysExpired = 3401;
}

/// <summary>
/// Error codes of the protocol decorators.
/// </summary>
public static class VpnErrorCode
{
    public const int FailedToActivateLeakProtection = VpnErrors.General.EnableLeakProtectionFailed;
}
