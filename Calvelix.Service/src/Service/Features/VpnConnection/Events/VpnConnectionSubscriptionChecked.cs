/*
 * Internal event holding the result of a subscription check; every member is required and
 * init-only, so it is set once when the event is created.
 */
namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionSubscriptionChecked : IEvent
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required DateTime ExpiresAt { get; init; }
    public required bool IsRenewable { get; init; }
    public required bool IsValid { get; init; }
    public required bool IsUpgradable { get; init; }
}
