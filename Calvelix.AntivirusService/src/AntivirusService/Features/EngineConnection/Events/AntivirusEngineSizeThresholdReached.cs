/*
 * IEvent record carrying two required, init-only 64-bit byte counts: one for temporary files and
 * one for logs.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.EngineConnection.Events;

public record AntivirusEngineSizeThresholdReached : IEvent
{
    public required long TempSizeInBytes { get; init; }
    public required long LogsSizeInBytes { get; init; }
}
