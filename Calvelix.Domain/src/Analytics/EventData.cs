/*
 * Immutable analytics event record: Action must be set, while Label and Value may be left null.
 */
namespace Calvelix.Domain.Analytics;

public record EventData
{
    public required string Action { get; init; }
    public  string? Label { get; init; }
    public int? Value { get; init; }

}
