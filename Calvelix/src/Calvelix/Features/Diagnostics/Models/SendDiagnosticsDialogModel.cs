/*
 * Immutable dialog data: required description and tag, plus step counters where TotalSteps
 * defaults to one.
 */
namespace Calvelix.Features.Diagnostics.Models;

public record SendDiagnosticsDialogModel
{
    public required string Description { get; init; }
    public required string Tag { get; init; }
    public int CurrentStep { get; init; }
    public int TotalSteps { get; init; } = 1;
}
