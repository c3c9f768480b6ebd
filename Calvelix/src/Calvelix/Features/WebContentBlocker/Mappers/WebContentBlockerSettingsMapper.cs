/*
 * Copies web content blocker settings and categories between the feature models and the service
 * contract models, in both directions and property by property. The settings mappers carry device
 * name, enabled, protected and blocked category ids. The category mappers carry id, bitwise flag,
 * name, applied state and slug. Both directions list the same properties, so a property added to
 * either pair of types has to be added to both methods of that pair.
 * WebContentBlockerNotificationManager uses MapToModel to compare applied settings with the
 * previous ones.
 */
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Mappers;

public static class WebContentBlockerSettingsMapper
{
    /// <summary>
    /// The parameter's Models prefix resolves to the feature models namespace, while the return
    /// type is named in full as the contract type.
    /// </summary>
    public static ServiceContracts.WebContentBlocker.Models.WebContentBlockerSettings MapToDto(this Models.WebContentBlockerSettings settings)
    {
        return new ServiceContracts.WebContentBlocker.Models.WebContentBlockerSettings
        {
            DeviceName = settings.DeviceName,
            IsEnabled = settings.IsEnabled,
            IsProtected = settings.IsProtected,
            BlockedWebCategoryIds = settings.BlockedWebCategoryIds
        };
    }

    /// <summary>
    /// The unqualified return type is the feature model, brought in by the using directive; the
    /// parameter is the contract type.
    /// </summary>
    public static WebContentBlockerSettings MapToModel(this ServiceContracts.WebContentBlocker.Models.WebContentBlockerSettings settings)
    {
        return new WebContentBlockerSettings
        {
            DeviceName = settings.DeviceName,
            IsEnabled = settings.IsEnabled,
            IsProtected = settings.IsProtected,
            BlockedWebCategoryIds = settings.BlockedWebCategoryIds
        };
    }

    public static ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory MapToDto(this Models.WebContentBlockerCategory settings)
    {
        return new ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory
        {
            Id = settings.Id,
            BitwiseFlag = settings.BitwiseFlag,
            Name = settings.Name,
            IsApplied = settings.IsApplied,
            Slug = settings.Slug
        };
    }

    /// <summary>
    /// Mirror of the category MapToDto above, with the same five properties in the same order.
    /// </summary>
    public static WebContentBlockerCategory MapToModel(this ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory settings)
    {
        return new WebContentBlockerCategory
        {
            Id = settings.Id,
            BitwiseFlag = settings.BitwiseFlag,
            Name = settings.Name,
            IsApplied = settings.IsApplied,
            Slug = settings.Slug
        };
    }
}
