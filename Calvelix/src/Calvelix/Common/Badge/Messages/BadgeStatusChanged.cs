using Calvelix.Common.Models;

namespace Calvelix.Common.Badge.Messages;

/// <summary>
///     Event indicating badge status changed for a specific product.
/// </summary>
public record BadgeStatusChanged
{
    /// <summary>
    ///     Gets a value indicating whether the badge is active.
    /// </summary>
    public required bool IsActive { get; init; }

    /// <summary>
    ///     Gets the product type associated with the badge.
    /// </summary>
    public required ProductType Product { get; init; }
}
