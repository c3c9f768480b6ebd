/*
 * Event naming the current file and, when raised for the manual scanner, the running count of
 * files scanned so far.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public record FileScanned : IEvent
{
    public required string FileName { get; init; }
    public required int Number { get; init; }
}
