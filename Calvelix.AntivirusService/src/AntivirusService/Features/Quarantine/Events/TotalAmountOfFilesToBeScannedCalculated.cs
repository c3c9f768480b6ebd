/*
 * Messaging event carrying a required unsigned 64-bit file count that is set once at creation.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public record TotalAmountOfFilesToBeScannedCalculated : IEvent
{
    public required ulong FileCount { get; init; }
}
