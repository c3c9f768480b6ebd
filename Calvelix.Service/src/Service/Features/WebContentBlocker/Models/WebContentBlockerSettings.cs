/*
 * Holds the user-chosen web content blocker settings as a record whose equality ignores the order
 * of blocked category ids.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Models;

public record WebContentBlockerSettings
{
    public required string DeviceName { get; init; }
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    public required List<Guid> BlockedWebCategoryIds { get; init; }

    /// <summary>
    /// Sorts both id lists before comparing, so [a, b] equals [b, a], but duplicates still count:
    /// [a, a] differs from [a]. DeviceName is compared ordinally, so case matters.
    /// </summary>
    public virtual bool Equals(WebContentBlockerSettings? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return DeviceName.Equals(other.DeviceName, StringComparison.Ordinal) &&
               IsEnabled == other.IsEnabled &&
               IsProtected == other.IsProtected &&
               BlockedWebCategoryIds.Order().SequenceEqual(other.BlockedWebCategoryIds.Order());
    }

    /// <summary>
    /// Hashes the ids in sorted order, so settings that are equal under Equals always share a hash
    /// code.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = HashCode.Combine(
            StringComparer.Ordinal.GetHashCode(DeviceName),
            IsEnabled,
            IsProtected);

        foreach (var item in BlockedWebCategoryIds.OrderBy(id => id))
        {
            hash = HashCode.Combine(hash, item);
        }

        return hash;
    }
}
