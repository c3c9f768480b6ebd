/*
 * Immutable record holding one required RequestUri string that can be set only during
 * initialization.
 */
namespace Calvelix.ServiceContracts.Authentication.Events;

public record ExternalLoginRequested
{
    public required string RequestUri { get; init; }
}
