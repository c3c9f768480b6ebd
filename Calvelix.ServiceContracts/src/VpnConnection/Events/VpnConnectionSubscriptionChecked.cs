namespace Calvelix.ServiceContracts.VpnConnection.Events;

public record VpnConnectionSubscriptionChecked
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required DateTime ExpiresAt { get; init; }
    public required bool IsRenewable { get; init; }
    public required bool IsValid { get; init; }
    public required bool IsUpgradable { get; init; }
}
