/*
 * Immutable record of a beta-testing user's registration, activity and rejection flags, all
 * required at construction.
 */
namespace Calvelix.Persistence.Contracts.UserData;

public record BetaTestingUserData
{
    public required string Id { get; init; }

    public required bool IsRegistered { get; init; }

    public required bool IsActive { get; init; }

    public required bool IsRejected { get; init; }
}
