/*
 * Immutable IEvent record of scan progress; Percentage is nullable, so progress can be reported
 * without a percentage.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;
public record ScanStatisticsChanged : IEvent
{
    public required string FileName { get; init; }
    public required long Number { get; init; }
    public required double? Percentage { get; init; }
}
