/*
 * Immutable event record carrying a required User after user data is refreshed.
 */
namespace Calvelix.Domain.Authentication.Events;

public record UserDataRefreshed
{
    public required User User { get; init; }
}
