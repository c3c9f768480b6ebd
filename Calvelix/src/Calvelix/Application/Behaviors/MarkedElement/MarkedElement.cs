/*
 * Names the interface regions that can be marked; None is zero, so uninitialized fields default to
 * it.
 */
namespace Calvelix.Application.Behaviors.MarkedElement;

public enum MarkedElement
{
    None,
    ShellViewContent,
    VpnDashboard,
    LocationMetrics,
    ConnectionMetrics,
    LowerVpnDashboard,
    LocationsList,
    LocationsHeaderView,
    LocationTabs,
    SideBar
}
