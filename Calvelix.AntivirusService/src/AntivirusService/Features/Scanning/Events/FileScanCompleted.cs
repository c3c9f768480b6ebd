/*
 * Immutable record describing how a file scan ended, implementing IEvent. Every property is
 * required, so a creator must set each one in the object initializer. Outcomes such as
 * cancellation, failure to start, failure to cancel and error are independent booleans rather than
 * one state value.
 */
using System;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public record FileScanCompleted : IEvent
{
    public required DateTime CompletedAt { get; init; }
    public required long TotalFilesScanned { get; init; }
    public required long TotalThreatsFound { get; init; }
    public required TimeSpan TimePassed { get; init; }
    public required bool WasCancelled { get; init; }
    public required bool WasCancelledBeforeStart { get; init; }
    public required bool FailedToStart { get; init; }
    public required bool FailedToCancel { get; init; }
    public required bool WasScheduled { get; init; }
    public required bool WasError { get; init; }
    public required bool IsSystemAction { get; init; }
    /// <summary>
    /// Nullable, so it may be set to null even though it is required.
    /// </summary>
    public required InitializationStep? LastInitializationStep { get; init; }
    public required ScanType ScanType { get; init; }
    public required Exception Exception { get; init; }
    public required int ScanId { get; init; }
    public required string[] ScanPaths { get; init; } 
}
