namespace Calvelix.ServiceContracts.VpnConnection.Models;

/// <summary>
/// Represents the subscription state for the VPN connection.
/// </summary>
public record SubscriptionState
{
    /// <summary>
    /// The user ID of the authorized user.
    /// </summary>
    public required string UserId { get; init; }

    /// <summary>
    /// Whether the subscription is valid for the VPN connection.
    /// </summary>
    public required bool IsSubscriptionValid { get; init; }
}
