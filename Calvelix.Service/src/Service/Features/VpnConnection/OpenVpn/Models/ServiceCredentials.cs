namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Models;

/// <summary>
/// Model for service credentials for logging in to vpn server.
/// </summary>
public record ServiceCredentials
{
    /// <summary>
    /// Username for login.
    /// </summary>
    public required string Username { get; init; }

    /// <summary>
    /// Password for login.
    /// </summary>
    public required string Password { get; init; }
}
