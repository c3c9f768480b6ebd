/*
 * Immutable record of window placement; all three members must be set at initialization, and Size
 * reuses the Coordinates type.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.Window;

public record WindowParams
{
    public required bool IsMaximized { get; init; }
    public required Coordinates Coordinates { get; init; }
    public required Coordinates Size { get; init; }
}
