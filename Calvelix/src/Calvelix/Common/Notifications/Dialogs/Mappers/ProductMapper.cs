/*
 * Extension method that turns a sidebar window into the product type of the same name.
 */
using Calvelix.Common.Models;
using Calvelix.Sidebar;

namespace Calvelix.Common.Notifications.Dialogs.Mappers;

public static class ProductMapper
{
    public static ProductType MapToProductType(this SidebarWindows sidebarWindow)
    {
        // Any other value, including one not defined by the enum, falls to the discard arm and
        // maps to General, so the switch never throws.
        return sidebarWindow switch
        {
            SidebarWindows.Vpn => ProductType.Vpn,
            SidebarWindows.Antivirus => ProductType.Antivirus,
            SidebarWindows.Alert => ProductType.Alert,
            SidebarWindows.Search => ProductType.Search,
            SidebarWindows.AlternativeId => ProductType.AlternativeId,
            SidebarWindows.Settings => ProductType.Settings,
            _ => ProductType.General
        };
    }
}
