/*
 * Immutable record pairing a header name with its automation id, compared by value.
 */
namespace Calvelix.Locations;

public record HeaderListItem
{
    public string HeaderName { get; init; }
    public string HeaderAutomationId { get; init; }
}
