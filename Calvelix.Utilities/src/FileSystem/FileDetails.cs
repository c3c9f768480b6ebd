/*
 * Immutable snapshot of one file's metadata; every property except the megabyte size, which is
 * recomputed from SizeInBytes on each read, must be set at creation.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Utilities.Storage;

namespace Calvelix.Utilities.FileSystem;

public record FileDetails
{
    public decimal SizeInMb => StorageConverter.BytesToMegabytes(SizeInBytes);

    public required string Path { get; init; }
    
    public required long SizeInBytes { get; init; }
    
    public required string Name { get; init; }
    
    public required DateTime CreationTime { get; init; }
    
    public required string Extension { get; init; }
}
