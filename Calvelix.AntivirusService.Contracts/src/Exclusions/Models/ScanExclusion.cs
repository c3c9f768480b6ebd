namespace Calvelix.AntivirusService.Contracts.Exclusions.Models;

/// <summary>
/// A file or folder left out of scans; a folder path ends with a directory separator.
/// </summary>
public record ScanExclusion
{
    public string FileName { get; init; }

    public string FilePath { get; init; }
}
