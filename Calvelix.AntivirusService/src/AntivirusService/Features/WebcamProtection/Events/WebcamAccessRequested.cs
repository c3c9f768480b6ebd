/*
 * Immutable IEvent record describing an app asking for webcam access: name, path, command line and
 * unknown flag.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events;

public record WebcamAccessRequested : IEvent
{
    public required string AppName { get; init; }

    public required string AppPath { get; init; }

    public required string CommandLine { get; init; }

    public required bool IsAppUnknown { get; init; }
}
