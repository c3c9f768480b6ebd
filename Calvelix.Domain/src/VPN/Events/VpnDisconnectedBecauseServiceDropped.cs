namespace Calvelix.Domain.VPN.Events;

/// <summary>
/// Published when the VPN service stopped under a live connection.
/// </summary>
public record VpnDisconnectedBecauseServiceDropped;
