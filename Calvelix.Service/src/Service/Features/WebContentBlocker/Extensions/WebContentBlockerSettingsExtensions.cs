/*
 * Returns true only when settings exist, are enabled and name at least one blocked category, so a
 * true result also proves settings is non-null.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Service.Features.WebContentBlocker.Extensions;

public static class WebContentBlockerSettingsExtensions
{
    public static bool ShouldTurnOn([NotNullWhen(true)] this WebContentBlockerSettings? settings)
    {
        return settings?.IsEnabled == true && settings.BlockedWebCategoryIds.Any();
    }
}
