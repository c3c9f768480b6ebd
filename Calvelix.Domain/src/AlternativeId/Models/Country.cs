/*
 * Immutable record pairing a country code with its name, compared by value.
 */
namespace Calvelix.Domain.AlternativeId.Models;

public record Country
{
    public required string Code { get; init; }
    
    public required string Name { get; init; }
}
