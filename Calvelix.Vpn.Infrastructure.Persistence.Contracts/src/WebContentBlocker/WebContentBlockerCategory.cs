/*
 * Immutable web content category with an Id, a ulong BitwiseFlag, a Name and a Slug. `with` copies
 * all four values through the protected copy constructor, and SetsRequiredMembers exempts that
 * path from the required-member check.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record WebContentBlockerCategory
{
    [SetsRequiredMembers]
    protected WebContentBlockerCategory(WebContentBlockerCategory original)
    {
        Id = original.Id;
        BitwiseFlag = original.BitwiseFlag;
        Name = original.Name;
        Slug = original.Slug;
    }

    public WebContentBlockerCategory()
    {
    }

    public required Guid Id { get; init; }
    public required ulong BitwiseFlag { get; init; }
    public required string Name { get; init; }
    public required string Slug { get; init; }
}
