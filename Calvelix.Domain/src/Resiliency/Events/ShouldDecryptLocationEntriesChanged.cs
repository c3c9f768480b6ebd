/*
 * Immutable event record with one required flag saying whether location entries should be
 * decrypted.
 */
namespace Calvelix.Domain.Resiliency.Events;

public record ShouldDecryptLocationEntriesChanged
{
    public required bool ShouldDecryptLocationEntries { get; init; }
}
