/*
 * Init-only record of a web category and its rules; object initializers must set all seven
 * properties.
 */
using System;
namespace Calvelix.API.Models.WebContentBlocker;
public record WebCategoryDto
{
    public required Guid Id { get; init; }
    public required Guid UserId { get; init; }
    public required string Slug { get; init; }
    public required string Type { get; init; }
    public required int BitwiseFlag { get; init; }
    public required string Name { get; init; }
    /// <summary>
    /// Init blocks reassigning the array, but its elements can still be replaced.
    /// </summary>
    public required WebCategoryRuleDto[] Rules { get; init; }
}
