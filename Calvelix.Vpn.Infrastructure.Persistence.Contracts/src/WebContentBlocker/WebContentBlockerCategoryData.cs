#region

using System;
using JetBrains.Annotations;

#endregion

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

/// <summary>
///     Represents the web content blocker category data.
/// </summary>
[PublicAPI]
public record WebContentBlockerCategoryData
{
    /// <summary>
    ///     Gets the "id" of the web content blocker category.
    /// </summary>
    public required Guid Id { get; init; }

    /// <summary>
    ///     Gets the "bitwiseFlag" of the web content blocker category.
    /// </summary>
    public required ulong BitwiseFlag { get; init; }

    /// <summary>
    ///     Gets the "name" of the web content blocker category.
    /// </summary>
    public required string Name { get; init; }
}
