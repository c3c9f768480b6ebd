/*
 * Immutable record of one badge trigger and whether it is enabled.
 */
namespace Calvelix.Persistence.Contracts.Application;

public record BadgeTriggerData
{
    public int Id { get; init; }

    public required string TriggerId { get; init; }

    public required bool IsEnabled { get; init; }
}
