/*
 * Holds the two login timeouts bound from the configuration section named by SectionName; both are
 * required.
 */
namespace Calvelix.Service.Features.Authentication.Options;

public record AuthenticationOptions
{
    public const string SectionName = "AuthenticationOptions";
    public required TimeSpan LoginTimeout { get; init; }
    public required TimeSpan ExternalLoginTimeout { get; init; }
}
