using System.Diagnostics.CodeAnalysis;

namespace BrivaRia.Models;

/// <summary>
/// Represents a data in file
/// </summary>
public record FileData
{
    /// <summary>
    /// Name of the file
    /// </summary>
    public required string FileName { get; init; }

    /// <summary>
    /// The content of the file
    /// </summary>
    public required string FileContent { get; init; }

    /// <summary>
    /// Is <see cref="FileName"/> and <see cref="FileContent"/> is not empty and contains some characters
    /// </summary>
    public bool IsValid => !string.IsNullOrWhiteSpace(FileName) && !string.IsNullOrWhiteSpace(FileContent);
}
