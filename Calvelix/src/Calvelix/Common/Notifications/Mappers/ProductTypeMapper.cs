using System;
using Calvelix.Common.Models;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Notifications.Mappers;

/// <summary>
/// Which product a router or a screen belongs to. The global router belongs to no product
/// (General); a modal router, or a screen of no product's area, gives no answer (null).
/// </summary>
public static class ProductTypeMapper
{
    public static ProductType? GetProductType(RouterType routerType) => routerType switch
    {
        RouterType.Global => ProductType.General,
        RouterType.Vpn => ProductType.Vpn,
        RouterType.AntivirusMain => ProductType.Antivirus,
        RouterType.Alert => ProductType.Alert,
        RouterType.Search => ProductType.Search,
        RouterType.AlternativeId => ProductType.AlternativeId,
        RouterType.Settings => ProductType.Settings,
        _ => null
    };

    /// <summary>
    /// Decided by the namespace of the screen's view model.
    /// </summary>
    public static ProductType? GetProductType(Type? screenType)
    {
        var ns = screenType?.Namespace ?? string.Empty;

        if (ns.StartsWith("TelleRen", StringComparison.Ordinal) || ns.StartsWith("Calvelix.Features.Antivirus", StringComparison.Ordinal)) return ProductType.Antivirus;
        if (ns.StartsWith("Calvelix.Settings", StringComparison.Ordinal)) return ProductType.Settings;
        if (ns.StartsWith("Calvelix.AlternativeID", StringComparison.Ordinal) || ns.StartsWith("Calvelix.Features.AlternativeId", StringComparison.Ordinal)) return ProductType.AlternativeId;
        if (ns.StartsWith("Calvelix.Features.Search", StringComparison.Ordinal)) return ProductType.Search;
        if (ns.StartsWith("Calvelix.Features.Alert", StringComparison.Ordinal)) return ProductType.Alert;
        if (ns.StartsWith("Calvelix.Home", StringComparison.Ordinal) || ns.StartsWith("Calvelix.Locations", StringComparison.Ordinal) || ns.StartsWith("Calvelix.Vpn", StringComparison.Ordinal))
        {
            return ProductType.Vpn;
        }

        return null;
    }
}
