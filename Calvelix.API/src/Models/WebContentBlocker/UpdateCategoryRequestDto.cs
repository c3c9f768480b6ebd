/*
 * A JSON request body that names one category by its Id, which callers must set in an object
 * initializer.
 */
using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace Calvelix.API.Models.WebContentBlocker;

public record UpdateCategoryRequestDto
{
    /// <summary>
    /// SetsRequiredMembers lets with-expressions copy Id without supplying it again.
    /// </summary>
    [SetsRequiredMembers]
    protected UpdateCategoryRequestDto(UpdateCategoryRequestDto original)
    {
        Id = original.Id;
    }
    public UpdateCategoryRequestDto()
    {
    }
    [JsonProperty("id")]
    public required Guid Id { get; init; }
}
