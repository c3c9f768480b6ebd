/*
 * Immutable user identity; both members must be set when an instance is created.
 */
namespace BrivaRia.Models;

public record UserDetails
{
    public required string Email { get; init; }
    public required string UserId { get; init; }
}
