/*
 * Maps web category responses from the API into persistence category records, copying the id,
 * bitwise flag, name and slug.
 */
using Calvelix.API.Models.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class WebContentBlockerCategoryMapper
{
    public static WebContentBlockerCategory MapToData(this WebCategoryResponseDto dto)
    {
        return new WebContentBlockerCategory
        {
            Id = dto.Id,
            BitwiseFlag = dto.BitwiseFlag,
            Name = dto.Name,
            Slug = dto.Slug
        };
    }

    /// <summary>
    /// Maps each element with the single-item overload and keeps the list order. An empty list
    /// gives an empty list.
    /// </summary>
    public static List<WebContentBlockerCategory> MapToData(this List<WebCategoryResponseDto> dtos)
    {
        return dtos
            .Select(dto => MapToData(dto))
            .ToList();
    }
}
