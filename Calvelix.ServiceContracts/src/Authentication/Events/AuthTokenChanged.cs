/*
 * Immutable record whose one required Token must be set when the object is initialized.
 */
namespace Calvelix.ServiceContracts.Authentication.Events;

public record AuthTokenChanged
{
    public required string Token { get; init; }
}
