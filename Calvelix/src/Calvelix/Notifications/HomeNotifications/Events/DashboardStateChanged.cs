/*
 * Event carrying whether the dashboard is now expanded or collapsed.
 */
namespace Calvelix.Notifications.HomeNotifications.Events;

public sealed class DashboardStateChanged
{
    public DashboardStateChanged(bool isExpanded)
    {
        IsExpanded = isExpanded;
    }

    public bool IsExpanded { get; }
}
