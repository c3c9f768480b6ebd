/*
 * Immutable record of notification dismissal state: last close time, whether it was dismissed, a
 * running dismiss count, and when counting began.
 */
namespace Calvelix.Persistence.Contracts.Referral;

public record ReferralNotificationData
{
    public required string Id { get; init; }
    public required DateTimeOffset LastNotificationClosedAt { get; init; }
    public required bool WasLastNotificationDismissed { get; init; }
    public required int TotalDismissCount { get; init; }
    public required DateTimeOffset NotificationCounterStartedAt { get; init; }
}
