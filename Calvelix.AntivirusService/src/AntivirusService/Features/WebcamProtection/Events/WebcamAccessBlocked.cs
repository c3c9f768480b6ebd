/*
 * Immutable IEvent record naming the app whose webcam access was blocked, with its path and
 * unknown flag.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events;

public record WebcamAccessBlocked : IEvent
{
    public required string AppName { get; init; }

    public required string AppPath { get; init; }

    public required bool IsAppUnknown { get; init; }
}
