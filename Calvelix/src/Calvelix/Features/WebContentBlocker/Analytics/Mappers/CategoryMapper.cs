/*
 * Builds analytics labels from content blocker categories by reading each category's slug and
 * joining the non-blank ones with a pipe.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Analytics.Mappers;

public static class CategoryMapper
{
    public static string? ToAnalyticsLabel(this IEnumerable<WebContentBlockerCategory> categories)
    {
        if (categories == null) return null;

        // Example: slugs adult, blank and gambling give adult|gambling. If every slug is blank,
        // the result is null rather than an empty string.
        var enabledCategoryLabels = categories.Select(a => a.ToAnalyticsLabel()).Where(a => a != null).ToList();
        return !enabledCategoryLabels.Any() ? null : string.Join("|", enabledCategoryLabels);
    }

    public static string? ToAnalyticsLabel(this WebContentBlockerCategory category)
    {
        if (!string.IsNullOrWhiteSpace(category.Slug))
        {
            return category.Slug;
        }

        return null;
    }
}
