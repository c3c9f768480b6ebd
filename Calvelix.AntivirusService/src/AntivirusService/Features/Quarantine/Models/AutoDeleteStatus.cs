/*
 * Immutable record telling whether auto-delete is on and since when.
 */
namespace Calvelix.AntivirusService.Features.Quarantine.Models;

public record AutoDeleteStatus
{
    public bool IsOn { get; init; }

    public DateTime? StartedAt { get; init; }
}
