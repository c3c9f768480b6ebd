using System.Collections.Generic;

namespace TelleRen.Scan.Models;

/// <summary>
/// Represents a custom scan model containing specified file or directory paths.
/// </summary>
public record CustomScanModel
{
    /// <summary>
    /// The list of paths to be scanned.
    /// </summary>
    public required IReadOnlyList<string> Paths { get; init; }
}
