/*
 * Immutable record reporting whether protection is active, its remaining seconds and the failed
 * login attempt count.
 */
namespace Calvelix.Anonymous.Authentication.Events;

public record ProtectionStatus
{
    public required bool IsProtectionActivated { get; init; }

    public required double SecondsLeft { get; init; }

    public required int FaildeLoginAttemptCount { get; init; }
}
